/*
 * MonoBehaviour that downloads audio clips by id and plays them through one serialized
 * AudioSource. Loading runs as a coroutine, so a clip becomes playable only after its request
 * finishes; playing an id that isn't stored yet logs an error instead.
 */
using TellaDor;
using TellaDor.Services;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TrainingManagerAudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    public void LoadAudioClip(string id, string path)
    {
        StartCoroutine(CreateAudioClip(id, path));
    }

    public void PlayAudioClip(string id)
    {
        if (audioClips.ContainsKey(id))
        {
            audioSource.clip = this.audioClips[id];
            this.audioSource.Play();
        }
        else
        {
            Debug.LogError("Audio with id '" + id + "' could not be found.");
        }
    }

    public void EnableAudioSource(bool value)
    {
        // Disabling the component stops its output without clearing the stored clips.
        this.audioSource.enabled = value;
    }

    private IEnumerator CreateAudioClip(string id, string path)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.UNKNOWN))
        {
            yield return www.Send();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // A later load with the same id replaces the earlier clip; on a network error
                // nothing is stored and only the error text is logged.
                this.audioClips[id] = DownloadHandlerAudioClip.GetContent(www);
            }
        }
    }

    public void StopAudioClip()
    {
        this.audioSource.Stop();
    }
}
