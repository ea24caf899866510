/*
 * Shows a blind-spot warning on one rear-view mirror, with the side chosen by isRightRearview. It
 * waits for the data bus, which supplies engine and blinker state, and for the main vehicle, which
 * supplies the perception controller. Update polls perception every frame and redraws only when
 * this side's detection or its blinker has changed since the last draw. The image is green when
 * nothing is on this side, orange when something is, and red and blinking when that side's blinker
 * is also on. It is hidden while the engine is off or the sensor is disabled.
 */
using Perception;
using TellaDor.Services;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using VehicleDynamics;

namespace TellaDor.HUD
{

    public class IG_RearviewPanelHandler : MonoBehaviour
    {

        public Image BlindSpotImage;
        public Image LaneImage;

        private bool _isRightRearview;

        private bool _isEngineRunning;

        private bool _isEntityInBlindSpotOnTheLeft;

        private bool _isEntityInBlindSpotOnTheRight;

        private bool _activeLeftBlindSpot;

        private bool _activeRightBlindSpot;

        /// <summary>
        /// Blinker state at the last redraw, compared with the live blinker flag to spot a toggle.
        /// </summary>
        private bool _RightBlindSpotLastState;

        private bool _LeftBlindSpotLastState;

        /// <summary>
        /// The running blink coroutine, kept so that any redraw or hide can stop it.
        /// </summary>
        protected IEnumerator animRoutine;
        private const float BlinkRate = 0.3f;

        public bool isRightRearview
        {
            get { return _isRightRearview; }
            set { _isRightRearview = value; }
        }
#region Zenject Injections
        private IDataBusService databus;
        private bool registered;

        /// <summary>
        /// When the bus is not ready yet, the subscriptions wait for OnServiceReady; both paths end
        /// in RegisterChangedValue.
        /// </summary>
        [Inject]
        public void PostInject(IVehicleService _vehicleService, IDataBusService dataBusService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);

            databus = dataBusService;
            if (!databus.IsServiceReady)
            {
                databus.OnServiceReady += OnDataBusServiceReady;
                return;
            }

            RegisterChangedValue();
        }

        private void OnDataBusServiceReady(IService service)
        {
            RegisterChangedValue();
        }
#endregion

        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        /// <summary>
        /// Without a main vehicle, perception stays null, so CheckBlindSpot returns early.
        /// </summary>
        private void onServiceReady()
        {
            if (vehicleService.MainVehicle == null)
            {
                return;
            }
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            ShowBlindSpotInRearview();
        }

        /// <summary>
        /// The registered flag makes this run only once even when both paths call it; it then seeds
        /// the engine state from the bus.
        /// </summary>
        private void RegisterChangedValue()
        {
            if (databus.IsServiceReady && !registered)
            {
                registered = true;

                databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);

                databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, HandleLeftBlinkerLights);
                databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, HandleRightBlinkerLights);

                IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, GetValue(DataBusKey.EngineRunning, false)));
            }
        }

        /// <summary>
        /// Engine state is read only when the bus subscriptions are in place; otherwise it starts
        /// as false.
        /// </summary>
        private void Start()
        {
            _isEntityInBlindSpotOnTheLeft = false;
            _isEntityInBlindSpotOnTheRight = false;
            _isEngineRunning = registered && GetValue(DataBusKey.EngineRunning, false);

            ShowBlindSpotInRearview();
        }

        private void OnDestroy()
        {
            if (registered)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
                registered = false;
            }
        }

        private void Update()
        {
            CheckBlindSpot();
        }

        /// <summary>
        /// The blinker handlers only store their flag, so blinker changes are picked up here by
        /// comparing with the last drawn state. For example, turning the left blinker on while a
        /// car sits on the left makes _activeLeftBlindSpot differ from _LeftBlindSpotLastState, and
        /// the next frame redraws the image red.
        /// </summary>
        private void CheckBlindSpot()
        {
            if (ObjectUtil.IsNull(vehiclePerception))
            {
                return;
            }

            if (!_isRightRearview)
            {
                if (vehiclePerception.IsEntityInBlindSpotOnTheLeft != _isEntityInBlindSpotOnTheLeft || _LeftBlindSpotLastState != _activeLeftBlindSpot)
                {
                    _isEntityInBlindSpotOnTheLeft = vehiclePerception.IsEntityInBlindSpotOnTheLeft;
                    _LeftBlindSpotLastState = _activeLeftBlindSpot;
                    ShowBlindSpotInRearview();
                }
            }
            else
            {
                if (vehiclePerception.IsEntityInBlindSpotOnTheRight != _isEntityInBlindSpotOnTheRight || _RightBlindSpotLastState != _activeRightBlindSpot)
                {
                    _isEntityInBlindSpotOnTheRight = vehiclePerception.IsEntityInBlindSpotOnTheRight;
                    _RightBlindSpotLastState = _activeRightBlindSpot;
                    ShowBlindSpotInRearview();
                }
            }
        }

        /// <summary>
        /// Any running blink is stopped and full alpha is restored first, so a change away from red
        /// never keeps blinking.
        /// </summary>
        private void ShowBlindSpotInRearview()
        {
            if (_isEngineRunning && !ObjectUtil.IsNull(vehiclePerception) && vehiclePerception.IsBlindSpotSensorEnabled)
            {

                if (!ObjectUtil.IsNull(animRoutine))
                {
                    StopCoroutine(animRoutine);
                    animRoutine = null;
                    BlindSpotImage.CrossFadeAlpha(1, 0, true);

                }
                // Uses the side flags cached by CheckBlindSpot; when perception reports an entity
                // only on the other side, this mirror stays green.
                if (vehiclePerception.IsEntityInBlindSpot)
                {
                    if (!_isRightRearview)
                    {

                        if (_isEntityInBlindSpotOnTheLeft)
                        {
                            if (_activeLeftBlindSpot)
                            {
                                BlindSpotImage.color = HUDDefaultConstants.RedColor;
                                animRoutine = BlinkingBlindSpot(BlindSpotImage);
                                StartCoroutine(animRoutine);
                            }
                            else
                            {
                                BlindSpotImage.color = HUDDefaultConstants.OrangeColor;
                            }
                        }
                        else
                        {
                            BlindSpotImage.color = HUDDefaultConstants.GreenColor;
                        }
                    }
                    else
                    {
                        if (_isEntityInBlindSpotOnTheRight)

                        {
                            if (_activeRightBlindSpot)
                            {
                                BlindSpotImage.color = HUDDefaultConstants.RedColor;
                                animRoutine = BlinkingBlindSpot(BlindSpotImage);
                                StartCoroutine(animRoutine);
                            }
                            else
                            {
                                BlindSpotImage.color = HUDDefaultConstants.OrangeColor;
                            }
                        }
                        else
                        {
                            BlindSpotImage.color = HUDDefaultConstants.GreenColor;
                        }
                    }
                }
                else
                {
                    BlindSpotImage.color = HUDDefaultConstants.GreenColor;
                }
                BlindSpotImage.gameObject.SetActive(true);
            }
            else
            {
                HideRearview();
            }
        }

        private void HideRearview()
        {
            if (!ObjectUtil.IsNull(animRoutine))
            {
                StopCoroutine(animRoutine);
                animRoutine = null;
                BlindSpotImage.CrossFadeAlpha(1, 0, true);
            }
            BlindSpotImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Redraws at once; the cast throws if the payload isn't a bool.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            ShowBlindSpotInRearview();
        }

        /// <summary>
        /// Only stores the flag; the redraw waits for the next CheckBlindSpot.
        /// </summary>
        private void HandleLeftBlinkerLights(DataBusObject data)
        {
            _activeLeftBlindSpot = data.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool)data.Value : _activeLeftBlindSpot;
        }

        private void HandleRightBlinkerLights(DataBusObject data)
        {
            _activeRightBlindSpot = data.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool)data.Value : _activeRightBlindSpot;
        }

        /// <summary>
        /// Returns the default when the bus holds no value for the key.
        /// </summary>
        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject dbObject;
            if (!databus.TryRead(id, out dbObject))
            {
                return defaultValue;
            }

            return (T)dbObject.Value;
        }

        /// <summary>
        /// Alpha is set to 0 and then to 1 in the same frame, so the image appears first. After
        /// that it alternates every BlinkRate seconds (0.3 s on, 0.3 s off) until stopped, and
        /// zero-duration CrossFadeAlpha applies each change at once.
        /// </summary>
        private IEnumerator BlinkingBlindSpot(Image image)
        {
            float lastStatus = 0;

            image.CrossFadeAlpha(lastStatus, 0, true);

            while (true)
            {
                lastStatus = lastStatus == 0 ? 1 : 0;
                image.CrossFadeAlpha(lastStatus, 0, true);
                yield return new WaitForSeconds(BlinkRate);
            }
        }
    }
}
