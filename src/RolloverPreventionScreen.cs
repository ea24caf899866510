/*
 * Each frame, moves a dial between two marker transforms by the main vehicle's normalized speed
 * and copies the sensor's raw Z rotation onto a vehicle graphic.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using VehicleDynamics.Sensor;

public class RolloverPreventionScreen : SpecialScreen
{
    [SerializeField] private Transform dial;
    [SerializeField] private Transform leftPosition;
    [SerializeField] private Transform rightPosition;
    [SerializeField] private Transform vehicle;
    private float normalizedSpeed;
    private float zRotation;
    private ISensorController sensorController;

    [Inject]
    private void Inject(IVehicleService vehicleService)
    {
        sensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
    }

    private void Update()
    {
        normalizedSpeed = sensorController.SpeedNormalized;
        zRotation = sensorController.RotationRaw.z;

        // Lerp clamps to 0..1, so 0.5 puts the dial midway and anything above 1 stays at the right
        // marker.
        dial.position = Vector3.Lerp(leftPosition.position, rightPosition.position, normalizedSpeed);
        vehicle.eulerAngles = new Vector3(vehicle.eulerAngles.x, vehicle.eulerAngles.y, zRotation);
    }
}
