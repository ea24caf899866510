/*
 * Plays an air-release sound when the main vehicle's transfer box engages. InitManager loads
 * AirRelease.wav from StreamingAssets into the AudioSource with a coroutine. Once the vehicle
 * service is ready, it takes the ITransferBox interior component from the main vehicle's dynamics
 * and subscribes to its engaged event. FinalizeManager disables the source and unsubscribes, but
 * only if a transfer box was stored.
 */
using System.Collections;
using TellaDor.Services;
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

public class TransferBoxAudioManager : BaseAudioManager
{
    [Inject]
    private IVehicleService _vehicleService;

    private ITransferBox _transferBox;

    public AudioSource _audioSource;

    protected override void InitManager()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }
        StartCoroutine(GetAudioClip());
        if (_vehicleService.IsServiceReady)
        {
            VehicleServiceReady();
        }
        else
        {
            _vehicleService.OnServiceReady += OnVehicleServiceReady;
        }
    }

    IEnumerator GetAudioClip()
    {
        string soundPath = Application.streamingAssetsPath + "/Sounds/AirRelease.wav";
        using (var www = UnityWebRequestMultimedia.GetAudioClip(soundPath, UnityEngine.AudioType.UNKNOWN))
        {
            yield return www.SendWebRequest();

            // On failure, the source and this component are disabled. On success, the source is
            // enabled with the new clip.
            if (www.isNetworkError || www.isHttpError)
            {
                enabled = false;
                _audioSource.enabled = false;
                Debug.LogError("Transfer box sound " + www.error + " path " + soundPath);
            }
            else
            {
                _audioSource.clip = DownloadHandlerAudioClip.GetContent(www);
                _audioSource.enabled = true;
            }
        }
    }

    private void OnVehicleServiceReady(IService service)
    {
        // The handler detaches itself first, so the ready event is handled only once.
        _vehicleService.OnServiceReady -= OnVehicleServiceReady;
        VehicleServiceReady();
    }

    private void VehicleServiceReady()
    {
        var mainVehicle = _vehicleService.MainVehicle.Dynamics;
        // The main vehicle's dynamics must hold an ITransferBox interior component for the engaged
        // handler to be attached.
        _transferBox = mainVehicle.GetInteriorComponent<ITransferBox>();
        _transferBox.OnTransferBoxEngaged += OnTransferBoxEngaged;
    }
    
    private void OnTransferBoxEngaged()
    {
        _audioSource.Play();
    }

    protected override void FinalizeManager()
    {
        _audioSource.enabled = false;
        if (_transferBox != null)
        {
            _transferBox.OnTransferBoxEngaged -= OnTransferBoxEngaged;
        }
    }
}
