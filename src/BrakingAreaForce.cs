/*
 * Applies a braking force that grows over time to the vehicle's rigidbody while perception reports
 * the vehicle is inside an emergency area. Init stores the perception controller and the vehicle,
 * then subscribes to OnEmergencyArea. Each event resets the force factor and sets or clears the
 * braking flag. On every physics step with the flag set, the factor moves toward maxForceFactor,
 * and a force scaled by factor, squared speed and mass pushes against the direction of travel.
 */
using Perception;
using UnityEngine;
using VehicleDynamics;

public class BrakingAreaForce : MonoBehaviour
{
    public float initForceFactor = 0.1f;
    public float maxForceFactor = 7.5f;
    public float timeIncrementFactor = 0.5f;

    private float _currentForceFactor;

    private bool _brakingForce;
    private IVehiclePerceptionController _perceptionController;
    private IVehicle _vehicle;

    public void Init(IVehiclePerceptionController perceptionController, IVehicle vehicle)
    {
        _perceptionController = perceptionController;
        _vehicle = vehicle;
        SubscribeToPerception();
    }

    private void SubscribeToPerception()
    {
        if (ObjectUtil.IsNotNull(_perceptionController))
        {
            _perceptionController.OnEmergencyArea += OnEmergencyArea;
        }
    }
    private void OnEmergencyArea(bool inEmergencyArea)
    {
        // Entering or leaving the area restarts the ramp from initForceFactor, so each new
        // emergency begins gently.
        _currentForceFactor = initForceFactor;
        _brakingForce = inEmergencyArea;
    }

    private void UnsubscribeToPerception()
    {
        if (ObjectUtil.IsNotNull(_perceptionController))
        {
            _perceptionController.OnEmergencyArea -= OnEmergencyArea;
        }
    }

    private void FixedUpdate()
    {
        CalculateBrakingAreaForce();
    }

    private void OnDisable()
    {
        // Clearing the flag means re-enabling the component does not resume braking until
        // perception raises a new event.
        _brakingForce = false;
    }

    private void OnDestroy()
    {
        UnsubscribeToPerception();
    }

    private void CalculateBrakingAreaForce()
    {
        if (!_brakingForce)
        {
            return;
        }
        var speedInKmh = _vehicle.VehicleRigidbody.SpeedInKilometersPerHour(); // km/h
        var mass = _vehicle.VehicleRigidbody.Mass;
        // Clamping to 1 keeps the blend from overshooting maxForceFactor on a long frame. Example:
        // 0.5 × 0.02 s = 0.01.
        var timeIncrementFactor = Mathf.Min(1, this.timeIncrementFactor * Time.deltaTime); // Arbitrary
        // Exponential approach toward maxForceFactor. With a step of 0.01 and the defaults, 0.99 ×
        // 0.1 + 0.01 × 7.5 = 0.174 after one step.
        _currentForceFactor = (1 - timeIncrementFactor) * _currentForceFactor + timeIncrementFactor * maxForceFactor; // Arbitrary
        var strength = _currentForceFactor * speedInKmh * speedInKmh * mass;
        // Squaring the speed loses its sign, so the sign picks the direction. At zero speed the
        // strength is zero anyway.
        Vector3 direction = speedInKmh > 0 ? Vector3.back : Vector3.forward;

        _vehicle.VehicleRigidbody.AddRelativeForce(direction * strength);
    }
}
