/*
 * Copies air-conditioning telemetry onto the panel each frame. The four lever values go to
 * sliders, the air switch goes to the green button image, and the fan speed becomes a rotation of
 * the speed wheel. Cached fields keep the last reading so each control is written only when its
 * value changes.
 */
namespace TellaDor.HUD {
	using Services.Telemetry;
	using UnityEngine;

	public class HCOM_PI_LMVAirConditioning : GenericPanelHandlerPI
	{
        private HDES_PI_LMVAirConditioning _descriptor;

        private float slider1Value;
        private float slider2Value;
        private float slider3Value;
        private float slider4Value;

        private float airSwitchValue;
        private float fanSpeedValue;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PI_LMVAirConditioning) descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            // Unity's object bool test skips registration when the descriptor has no image
            // assigned.
            if (_descriptor.greenButtonON)
            {
	            AddSprite(TelemetryId.AirSwitch , _descriptor.greenButtonON);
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
        
        protected override void ApplyOnPanel(TelemetryId id, float value) {
            var isOnForPanel = (bool)ParseDataToT(value, typeof(bool));
            if(!sprites.ContainsKey(id)) return; //avoid errors in sprites if hasn't selected image to the component
            foreach (var image in sprites[id]) {
                SetActive(image, isOnForPanel);
            }
        }

        private void CheckValues()
		{
			if (_telemetryService.TryGetValue(TelemetryId.AirLever1, out float slider1) &&
			    slider1 != slider1Value)
			{
				slider1Value = slider1;
				// Assigning Slider.value clamps it to the slider's min and max, so the cache can
				// hold a value that the slider does not show.
				_descriptor.slider01.value = slider1Value;
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.AirLever2, out float slider2) &&
			    slider2 != slider2Value)
			{
				slider2Value = slider2;
				_descriptor.slider02.value = slider2Value;
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.AirLever3, out float slider3) &&
			    slider3 != slider3Value)
			{
				slider3Value = slider3;
				_descriptor.slider03.value = slider3Value;
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.AirLever4, out float slider4) &&
			    slider4 != slider4Value)
			{
				slider4Value = slider4;
				_descriptor.slider04.value = slider4Value;
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.AirSwitch, out float airSwitch) &&
			    airSwitch != airSwitchValue)
			{
				airSwitchValue = airSwitch;
				ApplyOnPanel(TelemetryId.AirSwitch, airSwitchValue);
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.FanSpeed, out float fanSpeed) &&
			    fanSpeed != fanSpeedValue)
			{
				// Only the exact values 0, 1, 10 and 11 rotate the wheel, to 68, 24, -18 and -65
				// degrees around Z. Any other reading leaves the wheel where it was.
				switch (fanSpeed)
				{
					case 0:
						_descriptor.airSpeedWheel.rectTransform.eulerAngles = new Vector3(0, 0, 68);
						break;
					case 1:
						_descriptor.airSpeedWheel.rectTransform.eulerAngles = new Vector3(0, 0, 24);
						break;
					case 10:
						_descriptor.airSpeedWheel.rectTransform.eulerAngles = new Vector3(0, 0, -18);
						break;
					case 11:
						_descriptor.airSpeedWheel.rectTransform.eulerAngles = new Vector3(0, 0, -65);
						break;
				}

				// The value is cached even when no case matched, so an unmatched reading is not
				// examined again until telemetry changes.
				fanSpeedValue = fanSpeed;
			}	
		}
	}
}
