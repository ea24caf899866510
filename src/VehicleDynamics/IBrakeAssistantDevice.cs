/*
 * Publishes the brake assistant's status and mode through events and matching properties, reports
 * whether it is enabled, and is set up by Init with a single bool.
 */
namespace VehicleDynamics
{
    using System;

    public interface IBrakeAssistantDevice
    {
        event Action<BrakeAssistantDevice.Status> OnBrakeAssitantStatus;
        event Action<BrakeAssistantDevice.Mode> OnBrakeAssitantMode;
        BrakeAssistantDevice.Status CurrentState { get; }
        BrakeAssistantDevice.Mode CurrentMode { get; }
        bool IsBrakeAssistantDeviceEnabled { get; }

        void Init(bool parsedSettingsBrakeAssistant);
        
    }
}
