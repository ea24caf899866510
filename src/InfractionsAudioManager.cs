/*
 * Plays an error notification sound on each infraction, but only when the
 * Configuration_NotificationErrorSound flag is true. InitManager loads ErrorNotification.wav from
 * StreamingAssets into the AudioSource with a coroutine. It then subscribes to every infraction,
 * either at once if the infraction service is ready or else on its ready event. FinalizeManager
 * disables the source and unsubscribes.
 */
using System.Collections;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Audio.Managers;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class InfractionsAudioManager : BaseAudioManager {

    [Inject]
    private IConfiguration _configurationService;

    [Inject]
    private IInfractionService _infractionService;

    public AudioSource _audioSource;

    protected override void InitManager()
    {
        bool enabled;
        // A missing flag counts as off. The component then disables itself, loads no clip and
        // subscribes to nothing. The local named enabled hides the component's property, which is
        // why this.enabled is needed here.
        if (!_configurationService.TryGetValue("Configuration_NotificationErrorSound", out enabled) || !enabled)
        {
            this.enabled = false;
            return;
        }

        Debug.Log("Notification error sound audio source");
        // When no source is assigned in the Inspector, it falls back to an AudioSource on the same
        // GameObject.
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }
        Debug.Log("Notification error sound GetAudioClip");
        // The clip loads asynchronously, so an infraction that arrives before the request ends
        // plays whatever clip the source already holds.
        StartCoroutine(GetAudioClip());
        if (_infractionService.IsServiceReady)
        {
            SubscribeToInfraction();
        }
        else
        {
            _infractionService.OnServiceReady += OnInfractionServiceReady;
        }
    }

    IEnumerator GetAudioClip()
    {
        string soundPath = Application.streamingAssetsPath + "/Sounds/ErrorNotification.wav";
        Debug.Log("Notification error sound path " + soundPath);
        using (var www = UnityWebRequestMultimedia.GetAudioClip(soundPath,UnityEngine.AudioType.UNKNOWN))
        {
            yield return www.SendWebRequest();

            // A failed request disables both this component and the source.
            if (www.isNetworkError || www.isHttpError)
            {
                enabled = false;
                _audioSource.enabled = false;
                Debug.LogError("Notification error sound " + www.error + " path " + soundPath);
            }
            else
            {
                _audioSource.clip = DownloadHandlerAudioClip.GetContent(www);
                
                // A successful request that yields no clip is only logged; the component stays
                // enabled.
                if (_audioSource.clip == null)
                {
                    Debug.LogError("Notification error sound audioClip null");
                }
            }
        }
    }

    private void OnInfractionServiceReady(IService service)
    {
        // The handler removes itself, so the subscription happens only once.
        _infractionService.OnServiceReady -= OnInfractionServiceReady;
        SubscribeToInfraction();
    }

    private void SubscribeToInfraction()
    {
        Debug.Log("Notification error sound subscribe to infraction");

        _infractionService.SubscribeAnyInfraction(OnInfraction);
    }

    protected override void FinalizeManager()
    {
        if (_audioSource != null)
        {
            _audioSource.enabled = false;
        }
        if (_infractionService != null)
        {
            _infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }
    }

    private void OnInfraction(InfractionEventData obj)
    {
        _audioSource.Play();
    }
}
