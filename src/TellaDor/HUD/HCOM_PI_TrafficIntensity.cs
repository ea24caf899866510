/*
 * Keeps the four traffic-intensity toggles of the instructor panel in step with the simulation.
 * Initialization selects a toggle from the exercise's TRAFFIC_INTENSITY string. While shown, the
 * component follows intensity changes from the traffic service, and a traffic network error resets
 * the display to the none toggle. Availability depends on whether the current scenario has
 * traffic.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_TrafficIntensity : InstructorHComponent
    {
		private HDES_PI_TrafficIntensity trafficIntensityDescriptor;
		[Inject]
		private IContextService _contextService;
		[Inject]
		private ITrafficService trafficService;
		[Inject]
		private INetworkMessageService networkMessageService;
		[Inject]
		private IConfiguration _configutation;

        public override void ShowComponent(object screenData)
        {
			base.ShowComponent(screenData);

			if(!Available)
            {
				return;
            }

			// Subscribed on each show but removed only in OnDisable; the network error handler is
			// also removed before it is added again.
			trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
			networkMessageService.onNetError -= RestoreCurrentState;
			networkMessageService.onNetError += RestoreCurrentState;
		}

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            trafficIntensityDescriptor = (HDES_PI_TrafficIntensity)descriptor;

            string trafficIntensityValueStr;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out trafficIntensityValueStr))
            {
                switch (trafficIntensityValueStr)
                {
                    case "0.00":
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;
                    case "0.33":
                        (trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
                        break;
                    case "0.66":
                        (trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
                        break;
                    case "1.00":
                        (trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
                        break;
                    default:
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;
                }
            }
        }

		private void RestoreCurrentState(NetError obj)
        {
			float trafficIntensityValue;
            // Parsing the constant always yields 0, so a TRAFFIC error follows the same path as an
            // intensity change to zero. Other error kinds are ignored.
            if (obj.Equals(NetError.TRAFFIC) && float.TryParse("0.00", NumberStyles.Float, CultureInfo.InvariantCulture, out trafficIntensityValue))
			{
				OnTrafficIntensityChanged(trafficIntensityValue);
			}
        }

		private void OnTrafficIntensityChanged(float trafficIntensity)
		{
			// Uses exact float equality: 0.33 from the service matches the parsed "0.33" and
			// selects few, while a value such as 0.5 changes no toggle.
			if (trafficIntensity.Equals(float.Parse("0.00", NumberStyles.Float, CultureInfo.InvariantCulture)))
			{
				(trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
			}
			else if (trafficIntensity.Equals(float.Parse("0.33", NumberStyles.Float, CultureInfo.InvariantCulture)))
			{
				(trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
			}
			else if (trafficIntensity.Equals(float.Parse("0.66", NumberStyles.Float, CultureInfo.InvariantCulture)))
			{
				(trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
			}
			else if (trafficIntensity.Equals(float.Parse("1.00", NumberStyles.Float, CultureInfo.InvariantCulture)))
			{
				(trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
			}
		}

        protected override void CheckCategoryAvailability()
        {
			string scene;
			if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
			{
				var currentScenario = _configutation.OriginalSimParametersDB
					.GetParamByID("SCENARIO")
					.Values
					.First(x => x.Value.Equals(scene));

				// If SCENARIO is absent, Available keeps whatever value it already had.
				Available = currentScenario.IsNotNull() && currentScenario.HasTraffic.Equals("1");
			}

		}

		private void OnDisable()
		{
			// Handlers are only added when Available, so removal is skipped on the same condition.
			if (!Available)
			{
				return;
			}

			trafficService.OnTrafficIntensityChanged -= OnTrafficIntensityChanged;
			networkMessageService.onNetError -= RestoreCurrentState;
		}
	}
}
