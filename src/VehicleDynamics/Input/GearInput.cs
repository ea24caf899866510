/*
 * Turns gear controls into gearbox and preselector calls. Each enabled Update asks the gearbox
 * whether it is manual: the manual path handles the preselector and step shifts, and the automatic
 * path handles stick modes, handbrake parking, the auto/manual button, mode shifts and sequential
 * shifts. The manual gear stick is applied on events instead of every frame: once at the end of
 * Init, on any stick action press, after a vehicle spawn completes and after a clutch breakdown is
 * repaired. Dispose removes the stick and service subscriptions that Init adds.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class GearInput : BaseInputModule
    {
        [FormerlySerializedAs("hasManualGearShift")]
        public bool hasManualPreselectorShift = true;
        /// <summary>
        /// Each entry lists actions that must all be held to select its value; entries are checked
        /// in list order, and the first fully held one wins.
        /// </summary>
        public List<SeveralInputToValue> gearStick;
        public InputToValue[] gearShift;

        [FormerlySerializedAs("gearShiftUnit")]
        public List<InputToValue> preselectorShiftUnit;
        [ActionIdProperty(typeof(RewiredActions))]public int secuencialGearNeutral = 47;
        [ActionIdProperty(typeof(RewiredActions))]public int secuencialGearEnabled = 379;
        
        /// <summary>
        /// Hold time that separates a short press of the sequential neutral button from a long one
        /// in SetPreselectorShift.
        /// </summary>
        private readonly float secuencialGearNeutralLongPressedTime = 0.5f; //500ms

        public InputToDefaultValue HandbrakeStick = new InputToDefaultValue("HandbrakeParking", 468); 
        public InputToDefaultValue AutoManualButton = new InputToDefaultValue("AutoManual", 470); 
        
        public bool hasAutomaticGearShift = true;
        public List<InputToValue> automaticStick;
        /// <summary>
        /// The PARKING and NEUTRAL values match the raw ints passed to SetHandBrakeParking; NONE
        /// holds until the first parking.
        /// </summary>
        private enum HandbrakeParkingState
        {
            NONE = 0,
            PARKING = 1,
            NEUTRAL = 3
        }
        private HandbrakeParkingState _handbrakeParkingState; 
        public bool hasHandbrakeParking;
        public bool hasAutoManualButton;
        
        public List<InputToValue> automaticShiftUnit;
        

        public bool hasSecuencialGearShiftAutomaticMode;
        public List<InputToValue> secuencialGearShiftAutomaticMode;

        /// <summary>
        /// Union of every gearStick action id, so an id shared by several gears is subscribed only
        /// once.
        /// </summary>
        private HashSet<int> gearStickActionsId;
        private IGearbox gearbox;
        private IGearPreselector preselector;
        /// <summary>
        /// Filled by the container injection in BaseInput.Init, which runs before this module's
        /// Init uses it.
        /// </summary>
        [Inject]
        private IVehicleService vehicleService;
        

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // Accessors come first because the stick sync at the end calls the gearbox, and the
            // subscriptions come before that sync so later changes are caught.
            GetAccessors();
            SubscribeToEvents();
            SubscribeToActions();
            UpdateManualGearByGearStick();
        }

        private void SubscribeToEvents()
        {
            vehicleService.OnCompletedSpawn += UpdateManualGearByGearStick;
            vehicleService.MainVehicle.BreakdownController.OnRepaired += OnCluthRepair;
        }
        private void OnCluthRepair(Breakdown.Breakdown breakdown)
        {
            if (breakdown.Id == Breakdown.Id.ClutchBroken) UpdateManualGearByGearStick();
        }
        private void GetAccessors()
        {
            if (!hasManualPreselectorShift && !hasAutomaticGearShift) return;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            preselector = vehicle.GetInteriorComponent<IGearPreselector>();
        }

        public override void Update()
        {
            if (!enabled) return;

            SetGearbox();
        }

        /// <summary>
        /// The manual path does not read the stick here; SetManualGear only runs through
        /// UpdateManualGearByGearStick.
        /// </summary>
        private void SetGearbox()
        {
            if (IsManual())
            {
                SetPreselectorShift();
                SetGearShift();
            }
            else
            {
                SetAutomaticGear();
                SetAutomaticModeShift();
                SetSecuencialGearShift();
            }
        }

        /// <summary>
        /// Example: with entries {actions 5 and 7, gear 3} then {action 5, gear 1}, holding 5 and 7
        /// picks gear 3, while holding only 5 fails the first entry at 7 and picks gear 1. An entry
        /// with no actions matches at once. The preselection is reset only when the gearbox accepts
        /// the gear.
        /// </summary>
        protected void SetManualGear()
        {
            foreach (var gear in gearStick)
            {
                bool value = true;
                var length = gear.actionsId.Length;
                for (int i = 0; i < length; i++)
                {
                    var buttonId = gear.actionsId[i];
                    if (!IsButton(buttonId))
                    {
                        value = false;
                        break;
                    }
                }

                if (value)
                {
                    if (gearbox.SetManualGear(gear.value))
                    {
                        preselector.ResetPreseletedGear();
                    }

                    break;
                }
            }
        }

        protected void SetPreselectorShift()
        {
            if(!hasManualPreselectorShift) return;
            
            // The hold time of the neutral button picks the branch: below 0.01 the preselector
            // follows the enable and preselect buttons, up to 0.5 it resets the preselected gear,
            // and above 0.5 it preselects neutral. For example, 0.3 resets and 0.8 selects
            // neutral, while exactly 0.5 does nothing.
            float value = Convert.ToSingle(inputService.GetButtonTimePressed(secuencialGearNeutral));
            if (value < 0.01f)
            {
                preselector.SetPreselectedGearEnabled(IsButton(secuencialGearEnabled));
                SetListValue(preselectorShiftUnit, preselector.PreselectGear);
            }
            else if(value < secuencialGearNeutralLongPressedTime)
            {
                preselector.ResetPreseletedGear();
            }
            else if (value > secuencialGearNeutralLongPressedTime)
            {
                preselector.PreselectNeutral();
            }
        }

        /// <summary>
        /// There is no break, so every entry whose button went down this frame shifts, and two
        /// presses in one frame both apply.
        /// </summary>
        private void SetGearShift()
        {
            foreach (var gear in gearShift)
            {
                if (IsButtonDown(gear.actionId))
                {
                    gearbox.ShiftManualGear(gear.value);
                }
            }
        }

        private void SetAutomaticGear()
        {
            // The first held entry wins. Handbrake parking is handled before the auto/manual
            // button so that the button check sees this frame's parking state.
            foreach (var gear in automaticStick)
            {
                if (IsButton(gear.actionId))
                {
                    gearbox.SetAutomaticMode(gear.value);
                    break;
                }
            }
            
            if (hasHandbrakeParking)
                SetHandBrakeParking();
            if (hasAutoManualButton) 
                SetAutoManual();
        }
        
        /// <summary>
        /// While the stick is held, parking is sent every frame; on the first frame after release,
        /// neutral is sent once, and then nothing is sent until the stick is held again.
        /// </summary>
        private void SetHandBrakeParking()
        {
            if (IsButton(HandbrakeStick.actionId))
            {
                gearbox.SetHandBrakeParking(1);//PARKING
                _handbrakeParkingState = HandbrakeParkingState.PARKING;
            }
            else if (_handbrakeParkingState == HandbrakeParkingState.PARKING)
            {
                gearbox.SetHandBrakeParking(3);//NEUTRAL
                _handbrakeParkingState = HandbrakeParkingState.NEUTRAL;
            }
        }
        
        private void SetAutoManual()
        {
            // Blocks the auto/manual button while the handbrake stick holds parking; the state
            // stays NONE when handbrake parking is off.
            if(_handbrakeParkingState == HandbrakeParkingState.PARKING) return;
            
            if (IsButtonDown(AutoManualButton.actionId))
            {
                gearbox.SetAutoManualButton();
            }
        }

        private void SetAutomaticModeShift()
        {
            if (!hasAutomaticGearShift) return;

            foreach (var mode in automaticShiftUnit)
            {
                if (IsButtonDown(mode.actionId))
                {
                    gearbox.ShiftAutomaticMode(mode.value);
                    break;
                }
            }
        }

        private void SetSecuencialGearShift()
        {
            if (!hasSecuencialGearShiftAutomaticMode) return;

            foreach (var gear in secuencialGearShiftAutomaticMode)
            {
                if (IsButtonDown(gear.actionId))
                {
                    gearbox.ShiftSecuencialGear(gear.value);
                    break;
                }
            }
        }

        private bool IsManual()
        {
            return gearbox.IsManual();
        }

        private void SubscribeToActions()
        {
            gearStickActionsId = new HashSet<int>();
            foreach (var gear in gearStick)
            {
                foreach (var actionsId in gear.actionsId)
                {
                    gearStickActionsId.Add(actionsId);
                }
            }

            foreach (var actionsId in gearStickActionsId)
            {
                inputService.SubscribeButtonPressed(OnGearStickModified, actionsId);
            }
        }

        public override void Dispose()
        {
            if (inputService == null)return;
            foreach (var actionsId in gearStickActionsId)
            {
                inputService.UnsubscribeButtonPressed(OnGearStickModified, actionsId);
            }

            // Service events are removed with the same handlers that SubscribeToEvents added.
            if (vehicleService != null)
            {
                vehicleService.OnCompletedSpawn -= UpdateManualGearByGearStick;
                vehicleService.MainVehicle.BreakdownController.OnRepaired -= OnCluthRepair;
            }
        }

        private void UpdateManualGearByGearStick()
        {
            // The stick is applied only while enabled and the gearbox is manual; otherwise it is
            // ignored until the next trigger.
            if (enabled && IsManual()) SetManualGear();
        }

        private void OnGearStickModified(InputEventData obj)
        {
            // Any stick action press re-checks the whole stick, so a combination applies when its
            // last button goes down.
            UpdateManualGearByGearStick();
        }
    }
}
