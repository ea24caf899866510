/*
 * Covers manual and automatic gearboxes: gear, type and mode queries, forward and reverse gear
 * counts, setting a manual gear (which returns a bool) and shifting it, and setting or shifting
 * the automatic mode by int. It also has sequential shifting, hand-brake parking, blocking, a
 * temporal-mode flag and an upshift-needs-throttle flag.
 */
namespace VehicleDynamics
{
    public interface IGearbox
    {
        bool IsManual();
        bool IsAutomatic();
        int Gear();
        bool IsShifting();
        GearboxType Type();
        GearboxAutomaticGear GetAutomaticMode();

        bool IsBlocked { get; }

        int ForwardGearCount { get; }
        int ReverseGearCount { get; }
        bool SetManualGear(int gear);
        void ShiftManualGear(int shift);
        void SetAutomaticMode(int mode);
        void ShiftAutomaticMode(int shift);
        void ShiftSecuencialGear(int shift);
        void SetHandBrakeParking(int mode);
        void SetBlocked(bool isBlocked);
        bool IsTemporalMode { get; }
        bool AutomaticGearUpRequiresThrottle { get; set; }

        void SetAutoManualButton();
    }
}
