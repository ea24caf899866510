/*
 * Scales the main vehicle's retarder torque and the tire friction of each user vehicle by how full
 * the cargo is. This happens once the vehicles are ready and again on each load change. Nothing is
 * set up in instructor mode or when this object's own cargo has no payload.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Vehicles;
using TellaDor.SimulatorModes;
using VehiclePhysics;

public class CargoAndRetarder : MonoBehaviour
{
    public float friction = 0.65f;

    private ICargo cargo;
    private IRetarder retarder;
    private float maxTorque, peakTorque;
    private IVehicleService vs;
    private ISimulatorModes simMode;
    private bool initialized = false;

    [Inject]
    private void Inject(IVehicleService vehicleService, ISimulatorModes simulatorModes)
    {
        vs = vehicleService;
        simMode = simulatorModes;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        if (simMode.IsInstructorMode()) 
            return;
        cargo = gameObject.GetComponent<CargoManager>();
        if (cargo.Payload == 0)
            return;
        retarder = vs.MainVehicle.Dynamics.GetInteriorComponent<IRetarder>();
        // The cargo found on this object is replaced by that of the first user vehicle carrying an
        // interior cargo component.
        foreach (IUserVehicle user in vs)
        {
            var found = user.Dynamics.GetInteriorComponent<ICargo>();
            if(found != null)
            {
                cargo = found;
                break;
            }
        }
        retarder = vs.MainVehicle.Dynamics.GetInteriorComponent<IRetarder>();
        if (retarder != null && retarder.HasSettings)
        {
            // Base torques are read once, so each update scales these originals and repeated load
            // changes do not compound.
            maxTorque = retarder.MaxTorque;
            peakTorque = retarder.PeakTorque;
        }
        cargo.OnLoadChanged += OnLoadChanged;
        UpdateRetarder();
        initialized = true;
    }

    private void OnLoadChanged()
    {
        UpdateRetarder();
    }

    private void UpdateRetarder()
    {
        if (cargo != null && retarder != null && retarder.HasSettings)
        {
            var fillLevel = cargo.FillLevel();
            // Fill level 0 gives 0.8 and 1 gives 1.0. At 0.5 it gives 0.9, so a half-full load
            // keeps 90 percent of the base torque.
            var percentFillLevel = 0.8f + fillLevel * 20 / 100;
            retarder.MaxTorque = maxTorque * percentFillLevel;
            retarder.PeakTorque = peakTorque * percentFillLevel;
        }
        foreach (IUserVehicle user in vs)
        {
            // Lerp clamps the fill level to 0..1 and moves the multiplier from 1 when empty toward
            // friction when full. With 0.65, half full gives 0.825.
            var frictionMultiplier = Mathf.Lerp(1, friction, cargo.FillLevel());
            VehiclePhysics.VPTireFrictionMultiplier.SetFrictionMultiplierInAllWheels(user.Dynamics.VehicleBase, frictionMultiplier);
        }
    }

    private void OnDestroy()
    {
        // initialized is set only after the handler is attached, so an early return in
        // OnVehicleReady leaves nothing to detach.
        if(initialized)
            cargo.OnLoadChanged -= OnLoadChanged;
    }
}
