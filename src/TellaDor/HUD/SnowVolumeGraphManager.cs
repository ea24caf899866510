/*
 * Graph manager with a single blue snow volume channel and no toggle handlers.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
	internal class SnowVolumeGraphManager : TelemetryGraphManager
	{
		protected override void CreateChannels()
		{
			AddChannel(Color.blue, TelemetryId.SnowVolume, false);
		}
	}
}
