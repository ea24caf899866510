/*
 * Mirrors vehicle state from the data bus onto an instructor panel: manual gear, automatic gear,
 * handbrake lamp and speed. Each bus key goes to a setter that stores the value and redraws. Every
 * redraw checks the engine flag, and while the engine is off the gear and speed texts are blanked
 * and the lamp is hidden. Initialization subscribes, resets the fields and then replays current
 * values; OnDisable removes the subscriptions.
 */
using TellaDor.Services;
using System;
using System.Globalization;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_InstructorPanel : AbstractHComponent
    {
        [Inject]
        protected IDataBusService databus;

        private HDES_IG_InstructorPanel instructorDescriptor;

        private int _gear;
        private int _automaticGear;
        private bool _isEngineRunning;
        private bool _isHandBrake;
        private float _velocity;

        /// <summary>
        /// Engine state is replayed as false rather than read from the bus, so the displays stay
        /// blank until an EngineRunning change arrives. The other values come from GetValue, which
        /// falls back to the zeroed fields.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            instructorDescriptor = descriptor as HDES_IG_InstructorPanel;

            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);

            _isHandBrake = false;
            _isEngineRunning = false;
            _automaticGear = 0;
            _gear = 0;
            _velocity = 0;

            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            SetGear(new DataBusObject(DataBusKey.AutomaticGear, GetValue(DataBusKey.AutomaticGear, _automaticGear)));
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue(DataBusKey.Gear, _gear)));
            SetHandBrake(new DataBusObject(DataBusKey.HandBrake, GetValue(DataBusKey.HandBrake, _isHandBrake)));
            SetVelocity(new DataBusObject(DataBusKey.Velocity, GetValue(DataBusKey.Velocity, _velocity)));
        }

        public override void ShowComponent(object screenData)
        {
            
        }

        #region Databus methods

        private void OnDisable()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
        }

        /// <summary>
        /// A non-bool payload keeps the previous handbrake state but still redraws.
        /// </summary>
        private void SetHandBrake(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is bool)
            {
                _isHandBrake = (bool)dataBusObject.Value;
            }

            SetHandBrake();
        }

        /// <summary>
        /// The lamp follows the handbrake flag only while the engine runs; otherwise it is hidden.
        /// </summary>
        private void SetHandBrake()
        {
            if (_isEngineRunning)
            {
                HUDTools.SetActive(instructorDescriptor.handBrake.gameObject, _isHandBrake);
            }
            else
            {
                HUDTools.SetActive(instructorDescriptor.handBrake.gameObject, false);
            }
        }

        /// <summary>
        /// The engine flag gates all three displays, so each one is redrawn here; the cast throws
        /// if the payload isn't a bool.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            SetGear();
            SetHandBrake();
            SetVelocity();
        }

        /// <summary>
        /// Both the Gear and AutomaticGear subscriptions land here; the key in data decides which
        /// field takes the value, and the other field keeps its stored value.
        /// </summary>
        private void SetGear(DataBusObject data)
        {
            _automaticGear = data.Id.Equals(DataBusKey.AutomaticGear) ? (int)data.Value : _automaticGear;
            _gear = data.Id.Equals(DataBusKey.Gear) ? (int)data.Value : _gear;

            SetGear();
        }

        private void SetGear()
        {
            if (_isEngineRunning)
            {
                SetAutomaticGear(instructorDescriptor.gears);
                SetGear(instructorDescriptor.littleGear, _gear);
            }
            else
            {
                ShutOffGear(instructorDescriptor.gears);
                ShutOffGear(instructorDescriptor.littleGear);
            }
        }

        /// <summary>
        /// Shows the GearboxAutomaticGear member name for the stored number.
        /// </summary>
        private void SetAutomaticGear(AbstractHComponentDescriptor.LedGearTMPText ledGear)
        {
            ledGear.Gear.text = Enum.GetName(typeof(GearboxAutomaticGear), _automaticGear);
        }

        /// <summary>
        /// The multiplier from the vehicle's static HUD data groups gears in pairs marked by a
        /// short or long arrow. With multiplier 2, gear 3 gives 3 % 2 == 1, so the short arrow
        /// shows and the text is (3+1)/2 = 2; gear 4 shows the long arrow and 4/2 = 2. With
        /// multiplier 1 both arrows hide, and gear 3 shows 3. Gear 0 shows "0" with no arrow. A
        /// negative gear hides both arrows and leaves the text unchanged.
        /// </summary>
        private void SetGear(AbstractHComponentDescriptor.LedGearTMPText ledGear, int gear)
        {
            var multiplier = databus.Read<UserVehicleHelper>(DataBusKey.VehicleStaticInfo).HudData.multiplier;
            var isPair = Math.Abs(gear) % multiplier == 1;

            if (multiplier == 1)
            {
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, false);
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, false);
            }
            else
            {
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, isPair && gear != 0 && !(gear < 0));
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, !isPair && gear != 0 && !(gear < 0));
            }

            var cambio = ((isPair ? gear + 1 : gear) / multiplier);
            cambio = gear < 0 ? 9 : cambio;

            if (gear >= 0)
            {
                ledGear.Gear.text = cambio.ToString();
            }
        }

        private void ShutOffGear(AbstractHComponentDescriptor.LedGearTMPText ledGear)
        {
            if (ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, false);
            }

            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow))
            {
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, false);
            }
            ledGear.Gear.text = string.Empty;
        }

        /// <summary>
        /// Returns the default when the key has no value yet; a stored value of another type throws
        /// on the cast.
        /// </summary>
        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            if (!databus.TryRead(id, out DataBusObject dbObject))
            {
                return defaultValue;
            }
            return (T)dbObject.Value;
        }

        private void SetVelocity(DataBusObject data)
        {
            _velocity = data.Id.Equals(DataBusKey.Velocity) ? (float)data.Value : _velocity;
            SetVelocity();
        }

        private void SetVelocity()
        {
            if (_isEngineRunning)
            {
                SetKilometersPerHour(instructorDescriptor.velocity, _velocity);
            }
            else
            {
                ShutOffKilometer(instructorDescriptor.velocity);
            }
        }

        /// <summary>
        /// Drops the fraction and the sign and pads to three digits, so 7.9 gives "007" and 123.4
        /// gives "123". The mspace tag keeps the digits at a fixed width in TextMeshPro.
        /// </summary>
        private void SetKilometersPerHour(AbstractHComponentDescriptor.UnitsDisplay ledKilometer, float kilometer)
        {
            ledKilometer.ValueText.text = "<mspace=0.47em>" + Math.Abs((int)kilometer).ToString("000", CultureInfo.InvariantCulture) + "</mspace>";
        }

        private void ShutOffKilometer(AbstractHComponentDescriptor.UnitsDisplay ledKilometer)
        {
            ledKilometer.ValueText.text = string.Empty;
        }

        #endregion
    }
}
