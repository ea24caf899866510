/*
 * Saves, loads and transfers deformable-surface textures as binary files under
 * StreamingAssets/DeformableSurfaces. A file holds an int32 pixel count followed by one float per
 * pixel, the red channel only. LoadedTexturesFiles tracks saved or received names: SendNetTexture
 * streams those files to a client in chunks, and ReadNetTexture rebuilds them from chunks, writes
 * the file and raises OnFilesInPI. Release and RemoveFiles delete the folder or the tracked files.
 */
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Network;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.Linq;

public class TextureManager {

    public delegate void FilesInPI(string file);

    public event FilesInPI OnFilesInPI;

    /// <summary>
    /// Pixels handled between frame yields in the coroutine store and load.
    /// </summary>
    public int writtingBufferSize = 512;
    /// <summary>
    /// Floats per network message in SendNetTexture.
    /// </summary>
    public int writtingBufferSizeNet = 16000;

    /// <summary>
    /// File names, not paths, relative to the DeformableSurfaces folder; SaveTexture adds a name
    /// once, ReadNetTexture adds one on each completed receive.
    /// </summary>
    private List<string> _loadedTexturesFiles = new List<string>();
    private ICoroutineService _coroutineService;
    private string _folder = "/DeformableSurfaces/";
    /// <summary>
    /// Chunks received so far, keyed by surface id, until a texture's full pixel count arrives.
    /// </summary>
    private Dictionary<int, List<float>> texturesDictionary = new Dictionary<int, List<float>>();
    private string _scenary; 

    public TextureManager(ICoroutineService coroutineService, string scenary)
    {
        _coroutineService = coroutineService;
        _scenary = scenary;
        // GetPath("") is the folder itself, created here so later File.Open calls can create files
        // in it.
        if(!Directory.Exists(GetPath("")))
        {
            Directory.CreateDirectory(GetPath(""));
        }
    }

    public List<string> LoadedTexturesFiles
    {
        get
        {
            return _loadedTexturesFiles;
        }
    }

    string GetPath(string filename)
    {
        return Application.streamingAssetsPath + _folder + filename;
    }

    /// <summary>
    /// The surface's GameObject name is both the file name and the entry in LoadedTexturesFiles.
    /// </summary>
    public void SaveTexture(DeformableSurface deformableSurface)
    {
        var path = GetPath(deformableSurface.name);
        StoreTexture(path, deformableSurface.DeformRt, deformableSurface.Data.MapsQuality);

        if(!_loadedTexturesFiles.Contains(deformableSurface.name))
        {
            _loadedTexturesFiles.Add(deformableSurface.name);
        }
        
    }

    /// <summary>
    /// Overwrites the surface's DeformRt from the file of the same name; with no file the render
    /// texture is still written, from an unfilled Texture2D.
    /// </summary>
    public void LoadTexture(DeformableSurface deformableSurface)
    {   
        string path = GetPath(deformableSurface.name);       
        LoadTexture(path, deformableSurface.DeformRt, deformableSurface.Data.MapsQuality);

    }

    IEnumerator<float> StoreBinaryTexture(string path, RenderTexture _rt, TextureFormat format)
    {
        float time = Time.deltaTime;

        RenderTexture rt = new RenderTexture(_rt.width, _rt.height, 0, RenderTextureFormat.ARGB32);
        Graphics.Blit(_rt, rt);
        yield return CoroutineUtils.WaitForTheNextFrame();
        Color[] pixels;
        {
            var tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            yield return CoroutineUtils.WaitForTheNextFrame();
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0);
            tex.Apply();
            RenderTexture.active = null;
            yield return CoroutineUtils.WaitForTheNextFrame();
            pixels = tex.GetPixels();
        }
        yield return CoroutineUtils.WaitForTheNextFrame();
        using (var writer = new BinaryWriter(File.Open(path, FileMode.Create)))
        {
            // Count header first; the loaders read it back to size their arrays.
            writer.Write(pixels.Length);

            int counter = 0;
            foreach (var c in pixels)
            {
                writer.Write(c.r);
                counter++;
                if(counter >= writtingBufferSize)
                {
                    counter = 0;
                    yield return CoroutineUtils.WaitForTheNextFrame();
                }
            }
            writer.Close();
        }

        Debug.Log("Stored time " + path + (Time.realtimeSinceStartup - time).ToString());

        DestroyRenderTexture(rt);
    }

    /// <summary>
    /// Coroutine form of LoadTexture that yields every writtingBufferSize floats and copies the
    /// result into rt with Graphics.CopyTexture, which needs matching sizes.
    /// </summary>
    IEnumerator<float> LoadBinaryTexture(string filename, RenderTexture rt, TextureFormat format)
    {
        float time = 0f;
        {
            var tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            if (File.Exists(filename))
            {
                using (var reader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    int pixelsCount = reader.ReadInt32();
                    var pixels = new Color[pixelsCount];
                    int counter = 0;
                    for (int i = 0; i < pixelsCount; i++)
                    {
                        pixels[i].r = reader.ReadSingle();
                        counter++;
                        if(counter >= writtingBufferSize)
                        {
                            counter = 0;
                            yield return CoroutineUtils.WaitForTheNextFrame();
                        }
                    }
                    yield return CoroutineUtils.WaitForTheNextFrame();
                    tex.SetPixels(pixels);
                    yield return CoroutineUtils.WaitForTheNextFrame();
                    tex.Apply();
                }
            }

            Debug.Log("Loaded " + filename + " time " + (Time.realtimeSinceStartup - time).ToString());

            Graphics.CopyTexture(tex, rt);
        }
    }

    /// <summary>
    /// Reads the render texture back on the CPU and writes only the red channel; for a 512×512 map
    /// the file is 4 + 262,144 × 4 = 1,048,580 bytes.
    /// </summary>
    void StoreTexture(string path, RenderTexture _rt, TextureFormat format)
    {

        // Copying into an ARGB32 render texture fixes the format that ReadPixels reads into the
        // ARGB32 Texture2D.
        RenderTexture rt = new RenderTexture(_rt.width, _rt.height, 0, RenderTextureFormat.ARGB32);
        Graphics.Blit(_rt, rt);

        float time = Time.deltaTime;
        Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        // ReadPixels reads from RenderTexture.active, so rt must be made active first and the
        // active target cleared after.
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;
        var pixels = tex.GetPixels();
        UnityEngine.Object.Destroy(tex);
        using (var writer = new BinaryWriter(File.Open(path, FileMode.Create)))
        {
            writer.Write(pixels.Length);
            foreach (var c in pixels)
            {
                writer.Write(c.r);
            }
            writer.Close();
        }

        Debug.Log("Stored time " + path + (Time.realtimeSinceStartup - time).ToString());
        DestroyRenderTexture(rt);
    }

    void LoadTexture(string filename, RenderTexture rt, TextureFormat format)
    {
        float time = 0f;
        Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        if (File.Exists(filename))
        {
            using (var reader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                int pixelsCount = reader.ReadInt32();
                var pixels = new Color[pixelsCount];
                for (int i = 0; i < pixelsCount; i++)
                {
                    // Green, blue and alpha stay 0; pixelsCount is expected to equal rt's width ×
                    // height for SetPixels.
                    pixels[i].r = reader.ReadSingle();
                }
                tex.SetPixels(pixels);
                tex.Apply();
            }
        }
        Graphics.Blit(tex, rt);

        Debug.Log("Loaded " + filename + " time " + (Time.realtimeSinceStartup - time).ToString());
        
        UnityEngine.Object.Destroy(tex);
        tex = null;
    }

    /// <summary>
    /// Sends through a coroutine so chunks are spread over time rather than sent in one frame.
    /// </summary>
    public void SendNetTextures(INetworkMessageService _netMessage, NetworkMessage netMsg)
    {
        _coroutineService.StartCoroutine(this, SendNetTexture(_netMessage, netMsg));
    }

    IEnumerator<float> SendNetTexture(INetworkMessageService _netMessage, NetworkMessage netMsg)
    {
        for (int i = 0; i < LoadedTexturesFiles.Count; i++)
        {
            string filename = GetPath(LoadedTexturesFiles[i]);
            var id = GetIndex(LoadedTexturesFiles[i]);
            if (File.Exists(filename))
            {
                using (var reader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    int pixelsCount = reader.ReadInt32();
                    var pixels = new List<float>();
                    int counter = 0;
                    for (int j = 0; j < pixelsCount; j++)
                    {
                        pixels.Add(reader.ReadSingle());
                        counter++;
                        // Sends when a chunk is full or the last float is read: 40,000 floats with
                        // a 16,000 chunk size go as 16,000, 16,000 and 8,000, each carrying the id
                        // and total count so the receiver knows when it is done; a zero count
                        // sends nothing.
                        if (counter >= writtingBufferSizeNet || j >= pixelsCount-1)
                        {
                            _netMessage.ServerSendMessageToClient(netMsg.conn, NetMessageType.DEFORMABLEMESH_INITIALSTATUS, new DefSurfInitialStatusMessage(id, pixelsCount, pixels.Count, pixels.ToArray()));
                            counter = 0;
                            pixels.Clear();
                            yield return CoroutineUtils.WaitForSeconds(0.5f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only the digits of the name, so "town_ds_12(Clone)" gives 12; a name with no digits
    /// makes int.Parse throw.
    /// </summary>
    private int GetIndex(string filename)
    {
        return int.Parse(Regex.Replace(filename, "[^0-9]", ""));
    }

    /// <summary>
    /// Appends a chunk to its id's list and, once the list reaches the total pixel count, writes it
    /// in the same count-then-floats format and announces the file.
    /// </summary>
    public void ReadNetTexture(DefSurfInitialStatusMessage message)
    {
        var id = message.id;
        List<float> list;
        if(texturesDictionary.TryGetValue(message.id, out list))
        {
            list.AddRange(message.texture);                       
        }
        else
        {
            texturesDictionary.Add(id, message.texture.ToList());
            list = texturesDictionary[id];
        }

        if (list.Count < message.pixelsLength)
        {
            return;
        }

        var filename = GetFilename(id);
        using (var writer = new BinaryWriter(File.Open(GetPath(filename), FileMode.Create)))
        {
            writer.Write(list.Count);
            foreach (var c in list)
            {
                writer.Write(c);
            }
            writer.Close();
        }

        // Registers the rebuilt file so it can be loaded or sent like a saved one, then notifies
        // any OnFilesInPI listener with its name.
        _loadedTexturesFiles.Add(filename);
        if (ObjectUtil.IsNotNull(OnFilesInPI))
        {
            OnFilesInPI(filename);
        }
    }

    private string GetFilename(int id)
    {
        // Rebuilds the surface name: scenery "Town" and id 12 give "town_ds_12(Clone)", which
        // GetIndex maps back to 12.
        return _scenary.ToLower() + "_ds_" + id.ToString() + "(Clone)";
    }

    /// <summary>
    /// Deletes the whole folder with its contents and nulls the list, so later calls that touch
    /// LoadedTexturesFiles throw NullReferenceException.
    /// </summary>
    public void Release()
    {
        var path = GetPath("");
        if(Directory.Exists(path))Directory.Delete(path, true);
        _loadedTexturesFiles.Clear();
        _loadedTexturesFiles = null;
    }

    /// <summary>
    /// Unlike Release, deletes only tracked files and keeps the folder and the list object.
    /// </summary>
    public void RemoveFiles()
    {
        var path = GetPath("");
        foreach (var file in _loadedTexturesFiles)
        {
            File.Delete(path + "/" + file);
        }
        _loadedTexturesFiles.Clear();
    }

    void DestroyRenderTexture(RenderTexture rt)
    {
        rt.DiscardContents();
        rt.Release();
        rt = null;
    }
}
