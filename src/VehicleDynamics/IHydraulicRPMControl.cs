/*
 * Sets and reads an accelerator value that can be locked to a fixed value, and sets a
 * HydraulicRPMControl.Mode. It also switches breakdown behaviour and idling mode, refreshes
 * hydraulics rpm feedback, and reports idle-mode and idling flags.
 */
namespace VehicleDynamics
{
    public interface IHydraulicRPMControl
    {
        void SetAccelerator(float value);

        void SetMode(HydraulicRPMControl.Mode newMode);

        void SetBreakdownBehaviour(bool enable);

        void UpdateIdlingMode(bool IdlingMode);

        void UpdateHydraulicsRpmFeedback();

        void LockAcceleratorToValue(bool isLocked, float value);

        float GetAccelerator();
        HydraulicRPMControl.Mode PowerMode { get; }
        bool IsIdleModeActive { get; }
        bool IsIdling { get; }
    }
}
