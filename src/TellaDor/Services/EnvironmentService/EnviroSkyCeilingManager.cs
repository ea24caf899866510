/*
 * Holds on to the last weather preset that is a lightning storm and sets its isLightningStorm flag
 * from the ceiling state: OnCeilingChanged(true) clears the flag and false sets it. Switching
 * presets first sets the previous preset's flag back to true.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	public class EnviroSkyCeilingManager
	{
		private EnviroWeatherPreset _lastPreset;

		private const bool RestoreLighting = true;
		private bool _isLightningStorm = true;

		public void CheckCeiling(EnviroWeatherPreset preset)
		{
			if (_lastPreset)
				_lastPreset.isLightningStorm = true;

			if (preset.isLightningStorm)
			{
				_lastPreset = preset;
				_lastPreset.isLightningStorm = _isLightningStorm;
			}
			else
			{
				_lastPreset = null;
			}
		}

		public void OnCeilingChanged(bool b)
		{
			_isLightningStorm = !b;

			if (_lastPreset)
				_lastPreset.isLightningStorm = _isLightningStorm;
		}
	}
}
