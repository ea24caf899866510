/*
 * Shows handbrake, motor-preheating and seat-belt lamps. Handbrake and preheating follow bus keys
 * through ApplyOnPanel, each only when the descriptor has that sprite. The belt lamp follows the
 * input-service button actionBelt and is lit while that button is not held. Zenject injects
 * inputService and calls Initialization, which seeds initialStateBelt either at once or when the
 * service reports ready. The same key and lamp-test flow as the LP handlers applies; live values
 * show only when the engine is running or the key state is 0, and never during the lamp test.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class MSPBeltHandbrakePreheatingHandler : GenericPanelHandler
	{
		HDES_MSP_BeltHandbrakePreheating _descBeltHandbrakePreheating;

        [Inject]
        protected Services.IInputService inputService;
        protected bool _isEngineRunning;

        private int _keyState = -1;
        bool _isInitialAnimation;

        /// <summary>
        /// Cached belt lamp state: true while the belt button is not held. DisplayIndicators reads
        /// it.
        /// </summary>
        private bool initialStateBelt;

        const int actionBelt = 32;
        

        /// <summary>
        /// Zenject calls this [Inject] method after injection. If the service is not ready yet, the
        /// first read waits for the OnServiceReady event.
        /// </summary>
        [Inject]
        void Initialization()
        {
            if (!inputService.IsServiceReady)
            {
                inputService.OnServiceReady += (service) =>
                {
                   initialStateBelt = !inputService.GetButton(actionBelt);
                };
            }
            else
            {
                initialStateBelt = !inputService.GetButton(actionBelt);
            }
        }
        

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descBeltHandbrakePreheating = GetComponent<HDES_MSP_BeltHandbrakePreheating>();

            base.InitializeComponent(screen, descriptor);

			Initialized = true;
        }

        protected override void InitDict()
        {
            base.InitDict();
            // Handbrake and Preheating are optional, and the same null tests guard registering,
            // subscribing and drawing.
            if (_descBeltHandbrakePreheating.Handbrake != null)
            {
                AddSprite(DataBusKey.HandBrake, _descBeltHandbrakePreheating.Handbrake);
            }
            if (_descBeltHandbrakePreheating.Preheating != null)
            {
                AddSprite(DataBusKey.MotorPreheating, _descBeltHandbrakePreheating.Preheating);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            if (_descBeltHandbrakePreheating.Handbrake != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            }
            if (_descBeltHandbrakePreheating.Preheating != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.MotorPreheating, ApplyOnPanel);
            }
            // Press and release both go to BeltEvent, so the lamp follows both edges of the
            // button.
            inputService.SubscribeButtonPressed(BeltEvent,actionBelt);
            inputService.SubscribeButtonReleased(BeltEvent, actionBelt);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if (_descBeltHandbrakePreheating.Handbrake != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            }
            if (_descBeltHandbrakePreheating.Preheating != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.MotorPreheating, ApplyOnPanel);
            }
            inputService.UnsubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.UnsubscribeButtonReleased(BeltEvent, actionBelt);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1)
                {
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Unlike LPFailuresHandler, a bus change during the lamp test takes the else branch
            // and hides that sprite until DisplayIndicators runs at the end of the test.
            if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) && !_isInitialAnimation)
            {
                base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                for (int i = 0; i < sprites[dataBusObject.Id].Count; i++)
                {
                    SetActive(sprites[dataBusObject.Id][i], false);
                }
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            if (_descBeltHandbrakePreheating.Handbrake != null)
            {
                SetActive(_descBeltHandbrakePreheating.Handbrake, GetValue<bool>(DataBusKey.HandBrake, GetValue<bool>(DataBusKey.HandBrake, state)));
            }
            if (_descBeltHandbrakePreheating.Preheating != null)
            {
                SetActive(_descBeltHandbrakePreheating.Preheating, GetValue<bool>(DataBusKey.MotorPreheating, GetValue<bool>(DataBusKey.MotorPreheating, state)));
            }
            // The belt lamp uses the cached input state and ignores state.
            SetActive(_descBeltHandbrakePreheating.Belt, initialStateBelt);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            if (_descBeltHandbrakePreheating.Handbrake != null)
            {
                SetActive(_descBeltHandbrakePreheating.Handbrake, state);
            }
            SetActive(_descBeltHandbrakePreheating.Belt, state);
            if (_descBeltHandbrakePreheating.Preheating != null)
            {
                SetActive(_descBeltHandbrakePreheating.Preheating, state);
            }
        }

        // Behaviours

        private void BeltEvent(InputEventData inputEventData)
        {
            // The cache is updated before the display gate so that DisplayIndicators at the end of
            // the lamp test shows the current belt state.
            initialStateBelt = !inputService.GetButton(inputEventData.GetActionId());

            if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) && !_isInitialAnimation)
            {
                SetActive(_descBeltHandbrakePreheating.Belt, !inputService.GetButton(inputEventData.GetActionId()));
            }
            else
            {
                // Outside the allowed states the belt lamp is hidden, whatever the button state
                // is.
                SetActive(_descBeltHandbrakePreheating.Belt, false);
            }
            
        }

        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // DisplayIndicators does not check _isInitialAnimation, so clearing the flag after it
            // does not change what is drawn.
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }
    }
}
