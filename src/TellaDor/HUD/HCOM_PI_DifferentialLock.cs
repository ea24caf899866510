/*
 * Mirrors the differential lock state on the panel by polling telemetry every frame. Each of the
 * three locks has an image, shown only while its telemetry reads 1 and the dashboard switch value
 * is 1. Each lock also has a toggle that follows its raw lock input. Cached fields hold the last
 * values so the panel is touched only on a change, and the dashboard switch icons share one sprite
 * key, so they show or hide together.
 */
namespace TellaDor.HUD {
	using Services;
	using Services.Telemetry;
	using UnityEngine;
	using UnityEngine.UI;

	public class HCOM_PI_DifferentialLock : GenericPanelHandlerPI
	{
        private HDES_PI_DifferentialLock _descriptor;

        private float _diffLockLong;
        private float _diffLockForward;
        private float _diffLockRear;
        
        private float _diffLockLongToggle;
        private float _diffLockForwardToggle;
        private float _diffLockRearToggle;
        
        private float _keyActiveValue;
        

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PI_DifferentialLock) descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
		}

        /// <summary>
        /// Only images set in the descriptor are registered. All three icons go under
        /// DashboardSwitch, so one switch value drives all of them.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.DiffLockLongImage != null)
            {
                AddSprite(TelemetryId.DiffLockLong, _descriptor.DiffLockLongImage);
            }
            if (_descriptor.DiffLockForwardImage != null)
            {
                AddSprite(TelemetryId.DiffLockForward, _descriptor.DiffLockForwardImage);
            }
            if (_descriptor.DiffLockRearImage != null)
            {
                AddSprite(TelemetryId.DiffLockRear, _descriptor.DiffLockRearImage);
            }
            if (_descriptor.DiffLockLongIcon != null)
            {
                AddSprite(TelemetryId.DashboardSwitch, _descriptor.DiffLockLongIcon);
            }
            if (_descriptor.DiffLockForwardIcon != null)
            {
                AddSprite(TelemetryId.DashboardSwitch, _descriptor.DiffLockForwardIcon);
            }
            if (_descriptor.DiffLockRearIcon != null)
            {
                AddSprite(TelemetryId.DashboardSwitch, _descriptor.DiffLockRearIcon);
            }
        }

        protected override void Update()
        {
            base.Update();
            CheckValues();
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
        }

        /// <summary>
        /// Every image registered under the id is switched on or off together, using the bool form
        /// of the value.
        /// </summary>
        protected override void ApplyOnPanel(TelemetryId id, float value) {
            var isOnForPanel = (bool)ParseDataToT(value, typeof(bool));
            if(!sprites.ContainsKey(id)) return; //avoid errors in sprites if hasn't selected image to the component
            foreach (var image in sprites[id]) {
                SetActive(image, isOnForPanel);
            }
        }

		private void CheckValues()
		{
			if (_telemetryService.TryGetValue(TelemetryId.DiffLockForward, out float diffLockForward) &&
			    diffLockForward != _diffLockForward)
			{
				// The stored value is the gated result. While the switch is off, a raw 1 never
				// equals the stored 0, so this block repeats each frame, and that is what shows
				// the image on the first frame after the switch turns on.
				_diffLockForward = (diffLockForward == 1 && _keyActiveValue == 1) ? 1 : 0;
				ApplyOnPanel(TelemetryId.DiffLockForward, _diffLockForward);
			}

			if (_telemetryService.TryGetValue(TelemetryId.ForwardLockInput, out float diffLockForwardToggle) &&
			    diffLockForwardToggle != _diffLockForwardToggle)
			{
				_diffLockForwardToggle = diffLockForwardToggle;
				SetTelemetryParam(_descriptor.DiffLockForwardToogle, _diffLockForwardToggle);
			}
			
			
			if (_telemetryService.TryGetValue(TelemetryId.DiffLockLong, out float diffLockLong) &&
			    diffLockLong != _diffLockLong) {
				_diffLockLong = (diffLockLong == 1 && _keyActiveValue == 1) ? 1 : 0;
				ApplyOnPanel(TelemetryId.DiffLockLong, _diffLockLong);
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.LongLockInput, out float diffLockLongToggle) &&
			    diffLockLongToggle != _diffLockLongToggle)
			{
				_diffLockLongToggle = diffLockLongToggle;
				SetTelemetryParam(_descriptor.DiffLockLongToogle, _diffLockLongToggle);
			}

			
			if (_telemetryService.TryGetValue(TelemetryId.DiffLockRear, out float diffLockRear) &&
			    diffLockRear != _diffLockRear) {
				_diffLockRear = (diffLockRear == 1 && _keyActiveValue == 1) ? 1 : 0;
				ApplyOnPanel(TelemetryId.DiffLockRear, _diffLockRear);
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.RearLockInput, out float diffLockRearToggle) &&
			    diffLockRearToggle != _diffLockRearToggle)
			{
				_diffLockRearToggle = diffLockRearToggle;
				SetTelemetryParam(_descriptor.DiffLockRearToogle, _diffLockRearToggle);
			}
			
			// The switch is read last, so lock images handled in the same frame still use the
			// previous switch value.
			if (_telemetryService.TryGetValue(TelemetryId.DashboardSwitch, out float switchStatus) &&
			    switchStatus != _keyActiveValue)
			{
				_keyActiveValue = switchStatus;
				ApplyOnPanel(TelemetryId.DashboardSwitch, _keyActiveValue);
				// Zeroing the caches makes any lock still reading 1 count as changed on the next
				// frame.
				if (_keyActiveValue == 0)
				{
					_diffLockForward = 0;
					_diffLockLong = 0;
					_diffLockRear = 0;
				}
			}	
		}

        /// <summary>
        /// Any nonzero value checks the toggle; for example, 0.5 turns it on.
        /// </summary>
        private void SetTelemetryParam(Toggle toggle, float data)
        {
	        toggle.isOn = data != 0;
        }
	}
}
