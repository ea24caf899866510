/*
 * Groups driver aids behind one interface. ABS, ESP and ASR each have Active, Enabled and Engaged
 * flags, setters for Active and Enabled, and a Toggle that returns a bool. ABS also has an input
 * flag and a blocking setter. The differential lock has one Active flag, a setter and a Toggle.
 * ApplyParsedSettings takes a VehicleFactory.ParsedSettings.
 */
namespace VehicleDynamics
{
    public interface IAids
    {
        bool IsAbsActive { get; }
        bool IsAbsEnabled { get; }
        bool IsAbsEngaged { get; }
        bool AbsInput { get; }
        bool IsDifferentialLockActive { get; }
        bool IsEspActive { get; }
        bool IsEspEnabled { get; }
        bool IsEspEngaged { get; }
        bool IsAsrActive { get; }
        bool IsAsrEnabled { get; }
        bool IsAsrEngaged { get; }
        void SetAbsInput(bool input);
        void SetAbsActive(bool active);
        void SetAbsEnabled(bool enable);
        void SetBlockedAbs(bool isBlocked);
        bool ToggleAbs();
        void SetDifferentialLockActive(bool active);
        bool ToggleDifferentialLock();
        void SetEspActive(bool active);
        void SetEspEnabled(bool enabled);
        bool ToggleEsp();
        void SetAsrActive(bool active);
        void SetAsrEnabled(bool enabled);
        bool ToggleAsr();
        void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings);
    }
}
