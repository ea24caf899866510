// Stand-in for Unity's texture and audio download handlers and requests: the bytes become a Texture2D (size from the PNG/JPEG header) or an AudioClip (length from the WAV header).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        Texture2D tex;

        public DownloadHandlerTexture() : this(true) { }
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }
        public Texture2D texture { get { return tex ?? (tex = MediaDecode.Texture(data, readable)); } }
        public static Texture2D GetContent(UnityWebRequest www) { DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture; return h == null ? null : h.texture; }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        AudioClip clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; this.audioType = audioType; }
        public AudioType audioType { get; private set; }
        public AudioClip audioClip { get { return clip ?? (clip = MediaDecode.Audio(data, url)); } }
        public static AudioClip GetContent(UnityWebRequest www) { DownloadHandlerAudioClip h = www.downloadHandler as DownloadHandlerAudioClip; return h == null ? null : h.audioClip; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null); }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null); }
    }

    internal static class MediaDecode
    {
        internal static Texture2D Texture(byte[] data, bool readable)
        {
            if (data == null || data.Length == 0) return null;
            int w = 8, h = 8;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            else return null;
            if (w <= 0 || h <= 0 || (long)w * h > 4L * 1024 * 1024) { w = 8; h = 8; }
            Texture2D t = new Texture2D(w, h);
            t.LoadImage(data, !readable);
            return t;
        }

        internal static AudioClip Audio(byte[] data, string url)
        {
            string name = Path.GetFileNameWithoutExtension(url ?? "");
            int channels = 1, rate = 44100, samples = 0;
            if (data != null && data.Length > 44 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
            {
                int bits = 16;
                for (int i = 12; i + 8 <= data.Length;)
                {
                    int size = BitConverter.ToInt32(data, i + 4);
                    if (data[i] == 'f' && data[i + 1] == 'm' && data[i + 2] == 't')
                    {
                        channels = Math.Max(1, (int)BitConverter.ToInt16(data, i + 10));
                        rate = BitConverter.ToInt32(data, i + 12);
                        bits = Math.Max(8, (int)BitConverter.ToInt16(data, i + 22));
                    }
                    else if (data[i] == 'd' && data[i + 1] == 'a' && data[i + 2] == 't' && data[i + 3] == 'a')
                    {
                        samples = Math.Min(size, data.Length - i - 8) / (channels * bits / 8);
                        break;
                    }
                    if (size < 0) break;
                    i += 8 + size + (size & 1);
                }
            }
            return AudioClip.Create(name, samples, channels, rate, false);
        }
    }
}

namespace UnityEngine
{
    public partial class WWW
    {
        Texture2D tex;
        public Texture2D texture { get { return tex ?? (tex = Networking.MediaDecode.Texture(bytes, true) ?? new Texture2D(8, 8)); } }
    }
}
