/*
 * Mirrors wind intensity and direction on the instructor panel's toggles. When the panel is
 * available, initialization subscribes to direction changes from the physics environment and to
 * wind configuration changes from the environment service, then sets both groups of toggles from
 * the current values. When the panel is unavailable, ShowComponent hides the direction and
 * intensity sections on every show instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using Zenject;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.PhysicEnvironmentService;
using TellaDor.Configuration;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.HUD
{
    public class HCOM_PI_Wind : InstructorHComponent
    {
        private HDES_PI_Wind _windDescriptor;
        [Inject] private IEnvironmentService environmentService;
        [Inject] private IPhysicEnvironmentService physicEnvironment;

        [Inject] private IConfiguration _configuration;
       
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // The null checks in RemoveWindDirectionCategory let a descriptor lack either section.
            if (!Available)
            {
                RemoveWindDirectionCategory();
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _windDescriptor = (HDES_PI_Wind)descriptor;

            if (!Available)
            {
                return;
            }

            physicEnvironment.OnChangeWindDirection += SetCurrentWindDirection;
            environmentService.OnWindConfiguration += OnWindConfiguration;

            SetCurrentWindIntensity(environmentService.EnvironmentConfig.CurrentIntensityWind);
            SetCurrentWindDirection(physicEnvironment.CurrentWindDirection);
        }

        private void RemoveWindDirectionCategory()
        {
            if (_windDescriptor.WindDirectionRectTransform != null)
            {
                _windDescriptor.WindDirectionRectTransform.gameObject.SetActive(false);
            }
            if (_windDescriptor.WindIntensityRectTransform != null)
            {
                _windDescriptor.WindIntensityRectTransform.gameObject.SetActive(false);
            }
        }

        private void OnWindConfiguration(TIntensity value, TDirection direction)
        {
            SetCurrentWindIntensity(value);
        }

        private void SetCurrentWindDirection(WindDirection direction)
        {
            // Only the matching toggle is set on, and this code never sets any toggle off;
            // direction values outside the four listed leave every toggle unchanged.
            switch (direction)
            {
                // Each direction selectable must be a Toggle, because the as cast yields null
                // otherwise.
                case WindDirection.FRONT:
                    (_windDescriptor.FrontDirectionSelectable as Toggle).isOn = true;
                    break;
                case WindDirection.BACK:
                    (_windDescriptor.BackDirectionSelectable as Toggle).isOn = true;
                    break;
                case WindDirection.RIGHT:
                    (_windDescriptor.RightDirectionSelectable as Toggle).isOn = true;
                    break;
                case WindDirection.LEFT:
                    (_windDescriptor.LeftDirectionSelectable as Toggle).isOn = true;
                    break;
                default:
                    return;
            }
        }
        private void SetCurrentWindIntensity(TIntensity intensity)
        {
            // As with direction, only the matching intensity toggle is set on, and values outside
            // the four listed change nothing.
            switch (intensity)
            {
                case TIntensity.NONE:
                    (_windDescriptor.NoneLevelSelectable as Toggle).isOn = true;
                    break;
                case TIntensity.LOW:
                    (_windDescriptor.LowLevelSelectable as Toggle).isOn = true;
                    break;
                case TIntensity.MODERATE:
                    (_windDescriptor.ModerateLevelSelectable as Toggle).isOn = true;
                    break;
                case TIntensity.HIGH:
                    (_windDescriptor.HighLevelSelectable as Toggle).isOn = true;
                    break;
                default:
                    return;
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Wind panel availability is read from the product configuration key.
            _configuration.TryGetValue("Product_Has_WindPanel", out Available);
        }

        private void FilterItems()
        {

        }

        private void OnDisable()
        {
            physicEnvironment.OnChangeWindDirection -= SetCurrentWindDirection;
            environmentService.OnWindConfiguration -= OnWindConfiguration;
        }
    }
}
