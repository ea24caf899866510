using System;

/// <summary>
/// The user vehicle's lights: their state by id and switching them on or off. OnReady fires once
/// the lights have been gathered from the spawned vehicle.
/// </summary>
public interface IVehicleLightsController
{
    event Action OnReady;
    bool IsReady { get; }

    bool GetLightStatus(VehicleLightsController.LightID lightID);
    void SetLightEnabled(VehicleLightsController.LightID lightID, bool IsEnabled);
}
