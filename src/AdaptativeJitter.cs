/*
 * Drives the temporal antialiasing jitter spread of the attached PostProcessLayer from the main
 * vehicle's speed in km/h. Initialize must be called with the vehicle service. Setup runs at once
 * if the service is ready, otherwise when its ready event fires. Update does nothing until then.
 * Above maxVelocity the spread is pinned to maxJitter; otherwise MathUtils.Scale maps the speed
 * range onto the jitter range.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;

[RequireComponent(typeof(PostProcessLayer))]
public class AdaptativeJitter : MonoBehaviour {

    private IVehicleService vehicleService;
    private IVehicle dynamics;
    private PostProcessLayer layer;
    private bool initialized = false;

    public float minJitter = 0.2f;
    public float maxJitter = 0.9f;
    public float maxVelocity = 20.0f;
    public float minVelocity = 0.0f;

	public void Initialize(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;

        if (vehicleService.IsServiceReady)
        {
            // Passing null tells the handler it was called directly rather than from the event, so
            // it has no subscription to remove.
            OnVehicleService(null);
            return;
        }

        vehicleService.OnServiceReady += OnVehicleService;
    }

    private void OnVehicleService(IService service)
    {
        if (service != null)
        {
            vehicleService.OnServiceReady -= OnVehicleService;
        }

        dynamics = vehicleService.MainVehicle.Dynamics;
        layer = GetComponent<PostProcessLayer>();
        initialized = true;
    }

    private void Update()
    {
        if (!initialized)
        {
            return;
        }

        float velocity = dynamics.VehicleRigidbody.SpeedInKilometersPerHour();

        // Any speed past maxVelocity gives maxJitter, so the spread stays at its top value however
        // fast the vehicle goes.
        if (velocity > maxVelocity)
        {
            layer.temporalAntialiasing.jitterSpread = maxJitter;
            return;
        }

        layer.temporalAntialiasing.jitterSpread = MathUtils.Scale(velocity, minVelocity, maxVelocity, minJitter, maxJitter);

    }
}
