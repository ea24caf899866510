/*
 * Keeps the instructor panel's weather modifier toggles (fog, aquaplaning, degraded asphalt, icy
 * adherence, oil), the dust cloud button and the chains toggle in step with the environment and
 * the vehicle. Initialization reads product and scenario flags, which decide Available and which
 * sections appear. When Available, it loads the current modifier list and subscribes to
 * environment, dust cloud and network error events. ShowComponent hides the sections the scenario
 * lacks and hooks the vehicle's chains component, and OnDisable removes those subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using static TellaDor.Services.PhysicEnvironmentService;

namespace TellaDor.HUD
{
	public class HCOM_PI_WeatherModifiers : InstructorHComponent
	{
		private HDES_PI_WeatherModifiers weatherModifiersDescriptor;

		[Inject] private IEnvironmentService environmentService;
		[Inject] private IEnvironmentComponents environmentComponents;

		[Inject] private IVehicleService vehicleService;
		[Inject] private IConfiguration configuration;
		[Inject] private IContextService contextService;
		[Inject] private INetworkMessageService networkMessageService;

		private bool _chainsAvailable;
		private bool _lateralAdherenceAvailable;
		private Chains _chainsController;

		private bool _hasCrossingEntities;
		private bool _hasTerrainModifiers;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			
			configuration.TryGetValue("Product_Has_LateralAdherence", out _lateralAdherenceAvailable);
			CheckAvailabilityByScenery();

			if (!Available)
            {
				return;
            }

			weatherModifiersDescriptor = (HDES_PI_WeatherModifiers)descriptor;
			SetModifiers(environmentService.EnvironmentConfig.CurrentModifierEvents);
			environmentService.OnEnvModifier += OnEnvModifier;

			environmentComponents.DustCloudEnvironment.OnEnvEvent += OnEnvironmentEvent;
			networkMessageService.onNetError += RestoreCurrentState;
			_chainsAvailable = vehicleService.RemoteStaticInfo.HasChainsAvailable();
		}

		public override void ShowComponent(object screenData)
        {
			base.ShowComponent(screenData);

			if (!Available)
            {
				return;
            }

			weatherModifiersDescriptor.TerrainModifiersBodyCategory.SetActive(_hasTerrainModifiers);
			weatherModifiersDescriptor.TerrainModifiersTitleCategory.SetActive(_hasTerrainModifiers);

			// When chains are available, the Chains component is looked up in the remote vehicle's
			// graphic each time the panel is shown, and OnChains is subscribed at that point.
			if (!_chainsAvailable)
			{
				weatherModifiersDescriptor.ChainsSelectable.transform.parent.gameObject.SetActive(false);
			}
			else
            {
				_chainsController = vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<Chains>();
				if (ObjectUtil.IsNotNull(_chainsController))
				{
					_chainsController.OnChains += OnChains;
				}
            }

			weatherModifiersDescriptor.LatAdherenceSelectable.transform.parent.gameObject.SetActive(_lateralAdherenceAvailable);
			weatherModifiersDescriptor.TrafficTwisterSelectable.transform.parent.gameObject.SetActive(_hasCrossingEntities);
		}

		private void OnChains(bool enabled)
        {
			ToggleVisualActivation(weatherModifiersDescriptor.ChainsSelectable, enabled);
		}

		private void OnEnvironmentEvent(IEnvironmentEvent environmentEvent, bool isEnabled)
		{
			if (environmentEvent is DustCloudEnvironment)
			{
				ToggleVisualActivation(weatherModifiersDescriptor.DustCloudButton, isEnabled);
			}
		}

		private void RestoreCurrentState(NetError obj)
        {
			// Only environment network errors trigger a resync; the toggles are rebuilt from the
			// environment config's current modifier list.
			if (obj.Equals(NetError.ENVIRONMENT))
			{
				SetModifiers(environmentService.EnvironmentConfig.CurrentModifierEvents);
			}
		}

		private void OnEnvModifier(TModifier value, bool isenabled)
		{
			switch (value)
			{
				case TModifier.FOG:
					// Each toggle is written only when its state differs from the event's value.
					if (weatherModifiersDescriptor.FogButton.isOn != isenabled)
					{
						weatherModifiersDescriptor.FogButton.isOn = isenabled;
					}
					break;
				case TModifier.AQUAPLANING:
					if (weatherModifiersDescriptor.AquaplaningButton.isOn != isenabled)
					{
						// When aquaplaning or oil switches off, ActivateToggleForTime is called on
						// the button's HCOM_PI_Value before the toggle is cleared.
						if (!isenabled)
						{
							weatherModifiersDescriptor.AquaplaningButton.GetComponent<HCOM_PI_Value>().ActivateToggleForTime();
						}

						weatherModifiersDescriptor.AquaplaningButton.isOn = isenabled;
					}
					break;
				case TModifier.DEGRADEDASPHALT:
					if (weatherModifiersDescriptor.DegradedAsphaltButton.isOn != isenabled)
					{
						weatherModifiersDescriptor.DegradedAsphaltButton.isOn = isenabled;
					}
					break;
				case TModifier.ICYADHERENCE:
					if (weatherModifiersDescriptor.LatAdherenceSelectable.isOn != isenabled)
					{
						weatherModifiersDescriptor.LatAdherenceSelectable.isOn = isenabled;
					}
					break;
				case TModifier.OIL:
					if (weatherModifiersDescriptor.OilButton.isOn != isenabled)
					{
						if (!isenabled)
						{
							weatherModifiersDescriptor.OilButton.GetComponent<HCOM_PI_Value>().ActivateToggleForTime();
						}

						weatherModifiersDescriptor.OilButton.isOn = isenabled;
					}
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Every toggle is set from list membership, so a modifier missing from the list is
		/// switched off.
		/// </summary>
		private void SetModifiers(System.Collections.Generic.List<TModifier> list)
		{
			weatherModifiersDescriptor.FogButton.isOn = list.Contains(TModifier.FOG);
			weatherModifiersDescriptor.AquaplaningButton.isOn = list.Contains(TModifier.AQUAPLANING);
			weatherModifiersDescriptor.DegradedAsphaltButton.isOn = list.Contains(TModifier.DEGRADEDASPHALT);
			weatherModifiersDescriptor.LatAdherenceSelectable.isOn = list.Contains(TModifier.ICYADHERENCE);
			weatherModifiersDescriptor.OilButton.isOn = list.Contains(TModifier.OIL);
		}

		private void OnDisable()
		{
			if (!Available)
            {
				return;
            }

			environmentService.OnEnvModifier -= OnEnvModifier;
			environmentComponents.DustCloudEnvironment.OnEnvEvent -= OnEnvironmentEvent;
			networkMessageService.onNetError -= RestoreCurrentState;

			if (ObjectUtil.IsNotNull(_chainsController))
			{
				_chainsController.OnChains -= OnChains;
			}
		}

		private void CheckAvailabilityByScenery()
        {
			string scene;
			if (contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
				// First throws when no configured SCENARIO value matches the exercise's scenario.
				var param = configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scene));
				if (_lateralAdherenceAvailable)
                {
					// The scenario flags are strings compared with "1"; any other value, such as
					// "0", counts as absent.
					_lateralAdherenceAvailable = param.HasLateralAdherence.Equals("1");
				}
				Available = param.HasWeatherModifiers.Equals("1");
				_hasCrossingEntities = param.HasCrossingEntities.Equals("1");
				_hasTerrainModifiers = param.HasTerrainModifiers.Equals("1");
			}
		}

		protected override void CheckCategoryAvailability()
        {
			// In this class, category availability comes only from the product configuration key.
			configuration.TryGetValue("Product_EnvironmentModifiers", out Available);
		}

	}
}
