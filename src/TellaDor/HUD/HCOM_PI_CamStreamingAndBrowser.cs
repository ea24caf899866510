/*
 * Plays a network camera stream in the instructor panel through the descriptor's VLC player, with
 * an on/off button to start and stop it. Initialization wires the off button and tries to start
 * playback at once, except in replay mode, where only a not-allowed message is shown. The stream
 * URL is looked up in the camera configuration by the remote serial number held in the context
 * service. The FoscamPlaying setter keeps the button state in step with playback, and OnDestroy
 * stops the stream and removes the click listeners.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.HUD;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_CamStreamingAndBrowser : AbstractHComponent
    {
      
        private IConfiguration _configuration;
        private IContextService _contextService;
        private ISimulatorModes _simMode;
        private HDES_PI_CamStreamingAndBrowser _descriptor;
        private string _url;
        private bool _buttonOn;
        private bool _foscamPlaying;
        /// <summary>
        /// Setting the flag flips the button only when the button disagrees with the new value, so
        /// a start or stop that OnClick has already flipped for causes no second flip. Example:
        /// LoadFoscam during initialization sets true while _buttonOn is false, so the button turns
        /// on.
        /// </summary>
        public bool FoscamPlaying { 
            get { return _foscamPlaying; }
            set
            {
                _foscamPlaying = value;
                if (_buttonOn != FoscamPlaying)
                {
                    ChangeStateButton();
                }
            } 
        }

        [Inject]
        void Initialize(IConfiguration configuration, IContextService contextService, ISimulatorModes simMode)
        {
            _configuration = configuration;
            _contextService = contextService;
            _simMode = simMode;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_PI_CamStreamingAndBrowser)descriptor;
            if(_simMode.Mode == Mode.Replay)
            {
                ShowNotAllowedPopup();
                return;
            }
            _descriptor.foscamButtonOff.onClick.AddListener(delegate { OnClick(); });
            FoscamPlaying = false;
            _buttonOn = false;
            LoadFoscam();
        }

        private void OnClick()
        {
            // The button flips before acting, so _buttonOn already holds the desired state and the
            // setter called by LoadFoscam or StopFoscam sees no mismatch.
            ChangeStateButton();
            if (_buttonOn)
            {
                LoadFoscam();
            }
            else {
                StopFoscam();
            }
        }

        private void ChangeStateButton()
        {
            _buttonOn = !_buttonOn;
            _descriptor.foscamButtonOn.enabled = _buttonOn;
        }

        public override void ShowComponent(object screenData)
        {

        }


        private void LoadFoscam()
        {
            // The early return keeps a second call from restarting a stream that is already
            // playing.
            if (FoscamPlaying)
            {
                return;
            }
            if (ObjectUtil.IsNotNull(_configuration))
            {
                if (ObjectUtil.IsNotNull(_configuration.FoscamConfigurationDB))
                {
                    _url = GetUrl();
                    // GetUrl returns an empty string rather than null when no entry is found, so
                    // this check rejects an empty URL too.
                    if (!string.IsNullOrEmpty(_url))
                    {
                        _descriptor.PlayVlc.PlayFoscam(_url);
                        FoscamPlaying = true;
                    }
                    else
                    {
                        _descriptor.infoText.text = Localization.Get("Locution_0859");
                        _descriptor.infoGO.SetActive(true);
                    }
                }
                else
                {
                    _descriptor.infoText.text = Localization.Get("Locution_0859");
                    _descriptor.infoGO.SetActive(true);
                }
            }
            else
            {
                ShowNotAllowedPopup();
            }
        }

        private void ShowNotAllowedPopup()
        {
            _descriptor.infoText.text = Localization.Get("Locution_0860");
            _descriptor.infoGO.SetActive(true);
        }


        private string GetUrl()
        {
             FoscamConfigParam foscamConfigParam = _configuration.FoscamConfigurationDB.GetParamByID(_contextService.GetVariableValue<string>("Remote_Serial_Number").Replace ("\0", ""));
             return ObjectUtil.IsNotNull(foscamConfigParam) ? foscamConfigParam.Url ?? ("rtsp://" + foscamConfigParam.User + ":" + foscamConfigParam.Password + "@"  + foscamConfigParam.Ip + ":" + foscamConfigParam.Port + "/videoSub") : string.Empty;
        }


        private void OnDestroy()
        {
            StopFoscam();
            _descriptor.foscamButtonOff.onClick.RemoveAllListeners();
        }


        private void StopFoscam()
        {
            if (!FoscamPlaying)
            {
                return;
            }

            if (ObjectUtil.IsNotNull(_descriptor) && ObjectUtil.IsNotNull(_descriptor.PlayVlc))
            {
                _descriptor.PlayVlc.StopFoscam();
                FoscamPlaying = false;
            }

        }
    }
}
