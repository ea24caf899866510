/*
 * Plays and stops a camera's RTSP stream through the descriptor's VLC player, with the
 * descriptor's button image showing whether the stream is on. TryToInitialize must run first,
 * since it looks up the stream URL by the context's remote serial number and caches it for Play.
 * The FoscamPlaying setter flips the button whenever the button and the playing flag disagree.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;

public class FoscamManager : IWebcamManager
{
    
    private IConfiguration _configuration;
    private IContextService _contextService;
    private HDES_PI_Webcam _descriptor;
    
    private bool _buttonOn;
    
    private string _urlFoscam;
    private bool _foscamPlaying;
    public bool FoscamPlaying
    {
        get { return _foscamPlaying; }
        set
        {
            _foscamPlaying = value;
            if (_buttonOn != FoscamPlaying)
                ChangeStateButton();
        }
    }

    public FoscamManager(IConfiguration configuration, IContextService contextService, HDES_PI_Webcam descriptor)
    {
        _configuration = configuration;
        _contextService = contextService;
        _descriptor = descriptor;
    }

    public bool TryToInitialize()
    {
        // Resetting here leaves the manager stopped before any early return, and turns the button
        // off if it was on.
        FoscamPlaying = false;
        
        if (_configuration==null || _configuration.FoscamConfigurationDB == null)
        {
            Debug.Log("No existe archivo de configuración de foscam");
            return false;
        }

        if (!TryUrlFoscam(out _urlFoscam))
        {
            Debug.Log("No existe url de foscam");
            return false;
        }
        
        Debug.Log("Url Foscam conectada " + _urlFoscam);
        return true;
    }

    private bool TryUrlFoscam(out string url)
    {
        url = "";
        string serialNumber = _contextService.GetVariableValue<string>("Remote_Serial_Number");
        // Null characters are removed from the serial number before the lookup.
        FoscamConfigParam foscamParam =
            _configuration.FoscamConfigurationDB.GetParamByID(serialNumber.Replace("\0", ""));
        if (ObjectUtil.IsNotNull(foscamParam))
        {
            url = foscamParam.Url ?? "rtsp://" + foscamParam.User + ":" + foscamParam.Password + "@" + foscamParam.Ip + ":" + foscamParam.Port + "/videoSub";
            return true;
        }
        
        Debug.Log("No existe una configuracion para el remote serial number " + serialNumber + ".");
        
        
        return false;
    }

    public void OnClick()
    {
        // The button's new state decides whether to play or stop.
        ChangeStateButton();
        if (_buttonOn) Play();
        else  Stop();
    }

    private void ChangeStateButton()
    {
        _buttonOn = !_buttonOn;
        _descriptor.buttonOn.enabled = _buttonOn;
    }

    public void AutomaticPlay()
    {
        ChangeStateButton();
        Play();
    }

    private void Play()
    {
        if (FoscamPlaying)
            return;

        _descriptor.PlayVlc.PlayFoscam(_urlFoscam);
        FoscamPlaying = true;
    }

    public void Finalize()
        => Stop();

    private void Stop()
    {
        if (!FoscamPlaying)
            return;

        // FoscamPlaying stays true when there is no player to stop.
        if (ObjectUtil.IsNotNull(_descriptor) && ObjectUtil.IsNotNull(_descriptor.PlayVlc))
        {
            _descriptor.PlayVlc.StopFoscam();
            FoscamPlaying = false;
        }
    }
}
