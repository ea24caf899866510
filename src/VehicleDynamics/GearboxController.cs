/*
 * Drives a VehiclePhysics gearbox by writing selector, manual-gear and shift requests into the
 * vehicle's data bus, and reads the current gear and selector position back from it.
 * SetVehiclePhysics must run first: it fetches the internal Gearbox and records its default park
 * rule and gear counts. ResolveDependencies must supply the coroutine service before any timed
 * action. On top of the plain selector it keeps two states over M: an auto-manual latch toggled by
 * a button, and a temporary sequential mode entered by shifting from D that falls back to D after
 * a delay. Most request methods return early while blocked.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class GearboxController : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        private const int InputsChannel = 0;
        private const int GearboxChannel = 1;
        private const int ManualGearInput = 5;
        private const int AutomaticGearInput = 6;
        private const int GearShiftInput = 7;
        private const int CurrentGearIdData = 12;
        private const int SelectorPosData = 13;
        private const int ShiftData = 14;

        VehicleBase vehicle;

        /// <summary>
        /// The order defines the sequence ShiftAutomaticMode steps through; each entry's array
        /// index is its position, not its enum value.
        /// </summary>
        [SerializeField]
        private Gearbox.AutomaticGear[] automaticModes = new Gearbox.AutomaticGear[]
        {
            Gearbox.AutomaticGear.P,
            Gearbox.AutomaticGear.R,
            Gearbox.AutomaticGear.N,
            Gearbox.AutomaticGear.D,
            Gearbox.AutomaticGear.M
        };
        
        /// <summary>
        /// Seconds a temporary sequential mode lasts before the gearbox returns to D; another
        /// sequential shift restarts the count.
        /// </summary>
        public float secuencialTimeFromAutomaticMode = 5;

        public bool isBlocked;
        public bool IsBlocked => isBlocked;

        private Gearbox gearbox;

        private ICoroutineService coroutineService;

        /// <summary>
        /// Handle of the running temporary-mode coroutine, kept so a later shift or mode change can
        /// stop it.
        /// </summary>
        IEnumerator<float> secuencialTemporalModeCoroutine;
        /// <summary>
        /// The gearbox's park-requires-stop-and-brakes value captured in GetInternalObject,
        /// restored after SetHandBrakeParking lifts it.
        /// </summary>
        private bool defaultParkRequiresStopAndBrakes;
        public int ForwardGearCount { get; private set; }
        public int ReverseGearCount { get; private set; }

        /// <summary>
        /// True while M was reached through SetAutoManualButton; DeactiveAutoManual clears it.
        /// </summary>
        private bool isAutoManual;

        public bool IsTemporalMode { get; private set; }

        public bool AutomaticGearUpRequiresThrottle
        {
            get
            {
                return gearbox.settings.automaticGearUpRequiresThrottle;
            }
            set
            {
                gearbox.settings.automaticGearUpRequiresThrottle = value;
            }
        }

        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }

        public void ResolveDependencies(ICoroutineService coroutineService)
        {
            this.coroutineService = coroutineService;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            GetInternalObject();
            // Gear counts are taken from the ratio array lengths only here, so a later
            // GetInternalObject call does not update them.
            ForwardGearCount = gearbox.settings.forwardGearRatios.Length;
            ReverseGearCount = gearbox.settings.reverseGearRatios.Length;
            
        }

        public void GetInternalObject()
        {
            gearbox = (Gearbox)vehicle.GetInternalObject(typeof(Gearbox));
            defaultParkRequiresStopAndBrakes = gearbox.settings.parkRequiresStopAndBrakes;
            
        }

        public bool SetManualGear(int gear)
        {
            var isOk = !isBlocked;
            if (isOk)
            {
                var currentGear = GetData(GearboxChannel, CurrentGearIdData);
                // A repeat request for the current gear is refused unless the shift data reads 1,
                // which the code treats as neutral; the return value tells the caller whether
                // anything was written.
                var isNeutralGear = GetData(GearboxChannel, ShiftData) == 1;
                isOk = currentGear != gear || isNeutralGear;
                if (isOk)
                {
                    SetData(InputsChannel, ManualGearInput, gear);
                }
            }

            return isOk;
        }

        public void ShiftManualGear(int shift)
        {
            if(isBlocked) return;
            SetGearShift(shift);
        }


        public void SetAutomaticMode(int mode)
        {
            if (isBlocked) return;

            // D is refused while in auto-manual or temporary mode, so code leaving those modes for
            // D must clear the flags first, as SetAutoManualButton and the temporary-mode
            // coroutine do.
            if (isAutoManual || this.IsTemporalMode)
            {
                if ((Gearbox.AutomaticGear)mode == Gearbox.AutomaticGear.D)
                {
                    return;
                }
            }

            if (isAutoManual)
            {
                DeactiveAutoManual();
            }

            // Selecting M keeps a running temporary mode alive, which lets the temporary-mode
            // coroutine call this method without cancelling itself.
            if (IsTemporalMode && mode != (int)Gearbox.AutomaticGear.M)
            {
                DeactiveSecuencialModeTemporaly();    
            }
            
            SetData(InputsChannel, AutomaticGearInput, mode);
        }
        
        public void SetHandBrakeParking(int mode)
        {
             if (!isBlocked)
                {
                    if (isAutoManual)
                    {
                        DeactiveAutoManual();
                    }

                    if (IsTemporalMode)
                    {
                        DeactiveSecuencialModeTemporaly();    
                    }
                    
                    // The park stop-and-brakes requirement is lifted for this one write, and the
                    // coroutine puts the captured default back two frames later.
                    gearbox.settings.parkRequiresStopAndBrakes = false;
                    SetData(InputsChannel, AutomaticGearInput, mode);
                    coroutineService.StartCoroutine(this, SetParkRequiresStopAndBrakes());
                }
        }
        
        private IEnumerator<float> SetParkRequiresStopAndBrakes()
        {
            yield return CoroutineUtils.WaitForTheNextFrame();
            yield return CoroutineUtils.WaitForTheNextFrame();
            gearbox.settings.parkRequiresStopAndBrakes = defaultParkRequiresStopAndBrakes;
        }
        
        public void ShiftAutomaticMode(int shift)
        {
            const int minMode = 0;
            int maxMode = this.automaticModes.Length;
            var mode = (Gearbox.AutomaticGear)GetData(GearboxChannel, SelectorPosData);

            // Temporary mode ends before the selector moves, and before SetAutomaticMode checks
            // the block flag, so a blocked gearbox still leaves temporary mode here.
            if (this.IsTemporalMode)
            {
                this.DeactiveSecuencialModeTemporaly();
            }

            // With the default order P,R,N,D,M, a selector at N (index 2) with shift +1 gives D;
            // from M, +1 clamps to index 4 and stays M; a selector value missing from the array
            // changes nothing.
            for(int i = 0; i < maxMode; ++i)
            {
                if (automaticModes[i] == mode)
                {
                    int newMode = i + shift;
                    newMode = Mathf.Clamp(newMode, minMode, maxMode - 1);
                    SetAutomaticMode((int)automaticModes[newMode]);
                    break;
                }
            }
        }
        
        public void ShiftSecuencialGear(int shift)
        {
            if (isBlocked) return;

            var automatic = (Gearbox.AutomaticGear)GetData(GearboxChannel, SelectorPosData);

            // Only D starts temporary mode; sequential shifts in P, R or N are ignored.
            if (automatic != Gearbox.AutomaticGear.M)
            {
                if (automatic == Gearbox.AutomaticGear.D)
                {
                    this.secuencialTemporalModeCoroutine = this.coroutineService.StartCoroutine(this, this.ActiveSecuencialTemporalModeFromAutomatic(shift));
                }
            }
            else
            {

                // A shift during temporary mode restarts the coroutine, which reapplies M, sends
                // the new shift and starts a fresh delay.
                if (IsTemporalMode)
                {
                    this.coroutineService.StopCoroutine(this, this.secuencialTemporalModeCoroutine);
                    this.secuencialTemporalModeCoroutine = this.coroutineService.StartCoroutine(this, this.ActiveSecuencialTemporalModeFromAutomatic(shift));
                }
                else
                {
                    SetGearShift(shift);
                }
            }
        }

        private IEnumerator<float> ActiveSecuencialTemporalModeFromAutomatic(int shift)
        {
            // The flag is set before selecting M and cleared before returning to D, because
            // SetAutomaticMode refuses D while it is set.
            this.IsTemporalMode = true;
            this.SetAutomaticMode((int)Gearbox.AutomaticGear.M);
            this.SetGearShift(shift);
            yield return CoroutineUtils.WaitForSeconds(secuencialTimeFromAutomaticMode);
            this.IsTemporalMode = false;
            this.SetAutomaticMode((int)Gearbox.AutomaticGear.D);
        }

        private void DeactiveSecuencialModeTemporaly()
        {
            coroutineService.StopCoroutine(this, secuencialTemporalModeCoroutine);
            this.IsTemporalMode = false;
        }

        public void SetAutoManualButton()
        {
            if(isBlocked)
                return;

            switch ((Gearbox.AutomaticGear)GetData(GearboxChannel, SelectorPosData))
            {
                // The auto-manual latch is cleared before asking for D, since D is refused while
                // it is set; other selector positions ignore the button.
                case Gearbox.AutomaticGear.M:
                    this.DeactiveAutoManual();
                    this.SetAutomaticMode((int)Gearbox.AutomaticGear.D);
                    break;
                case Gearbox.AutomaticGear.D:
                    this.SetAutomaticMode((int)Gearbox.AutomaticGear.M);
                    isAutoManual = true;
                    break;

            }
        }
        private void DeactiveAutoManual()
        {
            if (IsTemporalMode)
            {
                this.DeactiveSecuencialModeTemporaly();
            }
            
            isAutoManual = false;
        }
        private void SetGearShift(int shift)
        {
            // Larger steps are reduced to one gear: a shift of 3 is sent as 1, and -2 as -1.
            shift = Mathf.Clamp(shift, -1, 1);
            SetData(InputsChannel, GearShiftInput, shift);
        }

        public bool IsManual()
        {
            return Type() == GearboxType.Manual;
        }

        public bool IsAutomatic()
        {
            return !IsManual();
        }

        public int Gear()
        {
            return GetData(GearboxChannel, CurrentGearIdData);
        }

        public bool IsShifting()
        {
            return Utils.IsGearboxShifting(vehicle);
        }

        public GearboxType Type()
        {
            return gearbox.settings.type.ToGearboxType();
        }
        
        public GearboxAutomaticGear GetAutomaticMode()
        {
            return ((Gearbox.AutomaticGear)GetData(GearboxChannel, SelectorPosData)).ToAutomaticGear();
        }

        private int GetData(int channel, int id)
        {
            return vehicle.data.Get(channel, id);
        }
        private void SetData(int channel, int id, int value)
        {
            vehicle.data.Set(channel, id, value);
        }
    }

    /// <summary>
    /// Numeric casts between the local enums and the VehiclePhysics enums, correct only where both
    /// define the same underlying values.
    /// </summary>
    public static class GearboxEnumUtils
    {
        public static Gearbox.Type ToVPGearboxType(this GearboxType t)
        {
            return (Gearbox.Type)t;
        }

        public static GearboxType ToGearboxType(this Gearbox.Type t)
        {
            return (GearboxType)t;
        }

        public static Gearbox.AutomaticGear ToVPAutomaticGear(this GearboxAutomaticGear t)
        {
            return (Gearbox.AutomaticGear) t;
        }

        public static GearboxAutomaticGear ToAutomaticGear(this Gearbox.AutomaticGear t)
        {
            return (GearboxAutomaticGear)t;
        }
    }
}
