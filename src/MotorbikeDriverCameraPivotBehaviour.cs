/*
 * Rolls this transform about its local Z axis to follow the motorcycle's lean input, scaled by
 * bodyMaxLean degrees. Awake disables the component so that Update runs only after the
 * vehicle-ready callback has fetched the lean controller and re-enabled it.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
public class MotorbikeDriverCameraPivotBehaviour : MonoBehaviour
{
    public float bodyMaxLean = 17f;

    private IMotorcycleLean leanController;

    IVehicleService vehicleService;

    void Awake()
    {
        this.enabled = false;
    }

    [Inject]
    private void Resolve(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        this.enabled = true;

        leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMotorcycleLean>();
    }

    void Update()
    {
        Vector3 currentRot = transform.localRotation.eulerAngles;
        float motoLeanSpeed = leanController.LeanInput;
        // Example: a LeanInput of 0.5 with the default bodyMaxLean of 17 gives a Z angle of -8.5
        // degrees. The sign is inverted.
        currentRot.z = -motoLeanSpeed * bodyMaxLean;
        transform.localRotation = Quaternion.Euler(currentRot);
    }

}
