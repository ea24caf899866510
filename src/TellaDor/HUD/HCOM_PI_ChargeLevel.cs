/*
 * Shows the instructor panel's load selector as five mutually exclusive buttons for the charge
 * fractions 0, 0.25, 0.5, 0.75 and 1. Initialization marks the button matching the exercise's
 * WEIGHT_CHARGE parameter, and a click marks the clicked button and unmarks the other four.
 * ShowComponent subscribes to the buttons' click events and OnDisable removes them. Each of these
 * returns early when Available is false, and CheckCategoryAvailability takes that flag from the
 * vehicle's HUD configuration.
 */
using TellaDor.HUD;
using TellaDor.Services;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargeLevel : InstructorHComponent {

        private HDES_PI_ChargeLevel chargeLevelDescriptor;
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService _vehicleService; 

        /// <summary>
        /// Handlers are added only when Available is true, matching the check in OnDisable that
        /// removes them.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;

            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
        }

        /// <summary>
        /// The parameter is parsed with the invariant culture, so "0.5" becomes 0.5 on any machine
        /// locale and selects Charge50Button. A value matching none of the five fractions, such as
        /// "50", or a missing or unparsable parameter leaves every button as it was.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            chargeLevelDescriptor = (HDES_PI_ChargeLevel)descriptor;

            if (!Available)
                return;

            string value;
            float chargeAmountText;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("WEIGHT_CHARGE", out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out chargeAmountText))
            {
                if(chargeAmountText == 0)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (chargeAmountText == 0.25f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (chargeAmountText == 0.50f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (chargeAmountText == 0.75f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (chargeAmountText == 1f)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                }


            }
        }

        /// <summary>
        /// Radio-style selection: the clicked button, matched by reference, gets true while the
        /// other four get false. A selectable that is none of the five changes nothing.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                if (obj == chargeLevelDescriptor.Charge00Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge25Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge50Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge75Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                else if (obj == chargeLevelDescriptor.Charge100Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
             // Available gates initialization, ShowComponent and OnDisable, each of which returns
             // early when it is false.
             Available = _vehicleService.RemoteStaticInfo.HudConfigurationParameters.AllowablePILoadCategory;
        }

        /// <summary>
        /// Removes exactly the five handlers that ShowComponent added, under the same Available
        /// check, so the buttons stop calling into a disabled panel.
        /// </summary>
        private void OnDisable()
        {
            if (!Available)
                return;

            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
        }
    }
}
