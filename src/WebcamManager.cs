/*
 * Finds the webcam assigned to this machine's remote serial number in the webcam configuration
 * database, checks that a device with exactly that name is attached, and shows its feed on the
 * descriptor's image. TryToInitialize must succeed before Play or WebcamIsPlaying run, since both
 * read the texture without a null check; Stop tolerates a missing texture. _buttonOn tracks the on
 * indicator: each toggle flips it together with the indicator's enabled flag, and the image is
 * tinted black while stopped and white while playing.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

public class WebcamManager: IWebcamManager
{
    private IConfiguration _configuration;
    private IContextService _contextService;
    private WebCamTexture webcamTexture;
    private bool _buttonOn;
    private HDES_PI_Webcam _descriptor;
    /// <summary>
    /// Reads the texture directly, so it throws NullReferenceException before a successful
    /// TryToInitialize.
    /// </summary>
    public bool WebcamIsPlaying
    {
        get { return webcamTexture.isPlaying; }
        private set { if (_buttonOn != WebcamIsPlaying) ChangeStateButton(); }
    }

    public WebcamManager(IConfiguration configuration, IContextService contextService, HDES_PI_Webcam descriptor)
    {
        _configuration = configuration;
        _contextService = contextService;
        _descriptor = descriptor;
        _buttonOn = false;
    }

    public bool TryToInitialize()
    {
        string deviceName;
        // Checks run in order: a device name must be configured for the serial, then a device with
        // that name must be attached; either failure leaves the texture unset.
        if (!TryDeviceNameWebcam(out deviceName)) return false;
        if (!TryWebcamDeviceConnected(deviceName)) return false;
        try
        {
            webcamTexture = new WebCamTexture(deviceName);
            _descriptor.webcamImage.material.mainTexture = webcamTexture;
            // Starts black so nothing shows until Play turns the tint white.
            _descriptor.webcamImage.color = Color.black;
            Debug.Log("Se ha conectado el dispositivo "+deviceName);
            return true;
        }
        catch
        {
            Debug.Log("No hemos encontrado el dispositivo " + deviceName);
            return false;
        }
    }

    private bool TryDeviceNameWebcam(out string deviceName)
    {
        deviceName = "";

        if (_configuration.WebcamConfigurationDB == null)
        {
            UnityEngine.Debug.Log("No existe el fichero WebcamConfig.xml de configuración para la webcam.");
            return false;
        }

        // NUL characters are stripped so the serial text can match the keys in the database.
        string remoteSerialNumber = _contextService.GetVariableValue<string>("Remote_Serial_Number").Replace("\0", "");
        WebcamConfigParam webcamConfigParams = _configuration.WebcamConfigurationDB.GetParamByID(remoteSerialNumber);
        UnityEngine.Debug.Log("REMOTE_SERIAL_NUMBER " + remoteSerialNumber + " to connect webcam");
        
        if (webcamConfigParams==null)
        {
            UnityEngine.Debug.Log("No existe nombre de dispositivo para ese serial");
            return false;
        }
       
        deviceName = webcamConfigParams.DeviceName;
        return true;
    }

    private static bool TryWebcamDeviceConnected(string deviceName)
    {
        bool found = false;
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices.Length == 0)
        {
            UnityEngine.Debug.Log("No hay dispositivos webcam conectados");
            return false;
        }

        UnityEngine.Debug.Log("WebCamDevice List:");

        for (int i = 0; i < devices.Length; i++)
        {
            UnityEngine.Debug.Log(devices[i].name);
            // Exact, case-sensitive name match; the loop goes on after a match, so the whole
            // device list is logged.
            if (devices[i].name == deviceName)
            {
                found = true;
            }
        }

        if (!found)
        {
            UnityEngine.Debug.Log("La webcam configurada (" + deviceName + ") para ese serial no está conectada al pi");
            return false;
        }

        return true;
    }

    public void OnClick()
    {
        ChangeStateButton();
        // The state is flipped first, so the new value decides: off to on plays, on to off stops.
        if (_buttonOn)
            Play();
        else
            Stop();
    }

    private void ChangeStateButton()
    {
        _buttonOn = !_buttonOn;
        _descriptor.buttonOn.enabled = _buttonOn;
    }

    public void AutomaticPlay()
    {
        // Flips rather than sets the indicator, so the button should be off when this is called;
        // Play itself returns early if the feed is already running.
        ChangeStateButton();
        Play();
    }

    private void Play()
    {
        if (webcamTexture.isPlaying) return;
        webcamTexture.Play();
        _descriptor.webcamImage.color = Color.white;
    }

    public void Finalize()
    {
        Stop();
    }

    private void Stop()
    {
        // Unity's object truth test is false for a null or destroyed texture, so this does nothing
        // before initialization.
        if (webcamTexture && webcamTexture.isPlaying)
        {
            webcamTexture.Stop();
            _descriptor.webcamImage.color = Color.black;
        }
    }
}
