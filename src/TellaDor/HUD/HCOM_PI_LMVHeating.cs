/*
 * Shows heating switch states on the panel by polling telemetry every frame. Mirror, windshield
 * and auxiliary heating each have a toggle that follows the raw reading. Each also has an image,
 * shown only when the reading is 1 and the dashboard switch is on. The switch icons share one
 * sprite key, so they change together.
 */
namespace TellaDor.HUD {
	using Services.Telemetry;
	using UnityEngine;
	using UnityEngine.UI;

	public class HCOM_PI_LMVHeating : GenericPanelHandlerPI
	{
		private HDES_PI_LMVHeating _descriptor;
		private bool _keyActiveValue;

		private float _mirrorHeatingValue;
		private float _windshieldHeatingValue;
		private float _auxHeatingValue;
        
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_PI_LMVHeating) descriptor;
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		protected override void InitDict()
		{
			base.InitDict();
			if (_descriptor.mirrorHeatingImage != null)
			{
				AddSprite(TelemetryId.MirrorHeating, _descriptor.mirrorHeatingImage);
			}
			if (_descriptor.mirrorHeatingIcon != null)
			{
				AddSprite(TelemetryId.DashboardSwitch, _descriptor.mirrorHeatingIcon);
			}
			if (_descriptor.windshieldHeatingImage != null)
			{
				AddSprite(TelemetryId.WindshieldHeating, _descriptor.windshieldHeatingImage);
			}
			if (_descriptor.windshieldHeatingIcon != null)
			{
				AddSprite(TelemetryId.DashboardSwitch, _descriptor.windshieldHeatingIcon);
			}
			if (_descriptor.auxHeatingImage != null)
			{
				AddSprite(TelemetryId.AuxHeating, _descriptor.auxHeatingImage);
			}
			if (_descriptor.auxHeatingIcon != null)
			{
				AddSprite(TelemetryId.DashboardSwitch, _descriptor.auxHeatingIcon);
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
		/// All images registered under the id switch together, and an id with no images is skipped.
		/// </summary>
		protected override void ApplyOnPanel(TelemetryId id, float value) {
			var isOnForPanel = (bool)ParseDataToT(value, typeof(bool));
			if(!sprites.ContainsKey(id)) return;
			foreach (var image in sprites[id]) {
				SetActive(image, isOnForPanel);
			}
		}

		/// <summary>
		/// Each cache holds the gated value but is compared with the raw reading. So while the
		/// dashboard switch is off, a heater reading 1 is reapplied, hidden, every frame, and its
		/// image appears on the first frame after the switch turns on.
		/// </summary>
		private void CheckValues() {
			if (_telemetryService.TryGetValue(TelemetryId.MirrorHeating, out float mirrorHeating)) {
				// Only exactly 1 counts as on; for example, 0.5 leaves the toggle off.
				bool isOn = mirrorHeating == 1;
				if (_mirrorHeatingValue != mirrorHeating) {
					_mirrorHeatingValue = (mirrorHeating == 1 && _keyActiveValue) ? 1 : 0;
					SetTelemetryParam(_descriptor.mirrorHeatingToogle, isOn);
					ApplyOnPanel(TelemetryId.MirrorHeating, _mirrorHeatingValue);
				}
			}

			if (_telemetryService.TryGetValue(TelemetryId.WindshieldHeating, out float windshieldHeating)) {
				bool isOn = windshieldHeating == 1;
				if (_windshieldHeatingValue != windshieldHeating) {
					_windshieldHeatingValue = (windshieldHeating == 1 && _keyActiveValue) ? 1 : 0;
					SetTelemetryParam(_descriptor.windshieldHeatingToogle, isOn);
					ApplyOnPanel(TelemetryId.WindshieldHeating, _windshieldHeatingValue);
				}
			}

			if (_telemetryService.TryGetValue(TelemetryId.AuxHeating, out float auxHeating)) {
				bool isOn = auxHeating == 1;
				if (_auxHeatingValue != auxHeating) {
					_auxHeatingValue = (auxHeating == 1 && _keyActiveValue) ? 1 : 0;
					SetTelemetryParam(_descriptor.auxHeatingToogle, isOn);
					ApplyOnPanel(TelemetryId.AuxHeating, _auxHeatingValue);
				}
			}
			
			// The switch is read last, so heater images handled in the same frame use the previous
			// switch state.
			if (_telemetryService.TryGetValue(TelemetryId.DashboardSwitch, out float switchStatus)) {
				bool isOn = switchStatus == 1;
				if (_keyActiveValue != isOn) {
					_keyActiveValue = isOn;
					// The icons get the raw switch reading, not the bool derived from it.
					ApplyOnPanel(TelemetryId.DashboardSwitch, switchStatus);
					// Zeroing the caches makes any heater still reading 1 count as changed on the
					// next frame, which hides its image now that the switch is off.
					if (!_keyActiveValue) {
						_mirrorHeatingValue = 0;
						_windshieldHeatingValue = 0;
						_auxHeatingValue = 0;
					}
				}
			}
		}

		private void SetTelemetryParam(Toggle toggle, bool data) {
			toggle.isOn = data;
		}
	}
}
