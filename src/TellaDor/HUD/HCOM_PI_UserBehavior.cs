/*
 * Presets the breathalyzer and tiredness toggles of the instructor panel from the exercise
 * parameters, only when the product enables both features.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_UserBehavior : InstructorHComponent
	{
		private HDES_PI_UserBehavior userBehaviorDescriptor;
		[Inject]
		private IContextService _contextService;

		[Inject]
		private IConfiguration _configuration;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			userBehaviorDescriptor = (HDES_PI_UserBehavior)descriptor;

            if (!Available)
            {
				return;
            }

			string valueStr;
			if (_contextService.OriginalExerciseParameteres.TryGetValue("BREATHALYZER_LEVEL", out valueStr))
			{
				switch (valueStr)
				{
					case "NONE":
						(userBehaviorDescriptor.NoneBreathalyzerSelectable as Toggle).isOn = true;
						break;
					case "LOW":
						(userBehaviorDescriptor.LowBreathalyzerSelectable as Toggle).isOn = true;
						break;
					case "MEDIUM":
						(userBehaviorDescriptor.MediumBreathalyzerSelectable as Toggle).isOn = true;
						break;
					case "HIGH":
						(userBehaviorDescriptor.HighBreathalyzerSelectable as Toggle).isOn = true;
						break;
				}
			}

			if (_contextService.OriginalExerciseParameteres.TryGetValue("TIREDNESS_LEVEL", out valueStr))
			{
				switch (valueStr)
				{
					case "NONE":
						(userBehaviorDescriptor.NoneTirednessSelectable as Toggle).isOn = true;
						break;
					case "MEDIUM":
						(userBehaviorDescriptor.MediumTirednessSelectable as Toggle).isOn = true;
						break;
					case "HIGH":
						(userBehaviorDescriptor.HighTirednessSelectable as Toggle).isOn = true;
						break;
					default:
						break;
				}
			}
		}

		protected override void CheckCategoryAvailability()
		{
			bool hasBreathalyzerLevel;
			_configuration.TryGetValue("Product_Has_BreathalyzerLevel", out hasBreathalyzerLevel);

			bool hasTirednessLevel;
			_configuration.TryGetValue("Product_Has_TirednessLevel", out hasTirednessLevel);

			Available = hasBreathalyzerLevel && hasTirednessLevel;
		}
	}
}
