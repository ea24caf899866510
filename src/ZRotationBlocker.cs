/*
 * After the injected vehicle service reports ready, records this object's forward as a signed
 * angle from the cabin camera target's forward about its right axis, and each frame re-aims
 * forward at that angle. Assigning forward rebuilds the rotation against world up, so cabin roll
 * is not followed.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class ZRotationBlocker : MonoBehaviour
{
    bool init = false;
    Transform cabinTransform;
    Quaternion originalTransformRotation;
    Quaternion transformRelativeRotation;
    Vector3 eulerOriginalRotation;

    float forwardAngleDiff;

    [Inject]
    void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
        vehicleService.OnServiceReady += OnServiceReady;
    }

    private void OnServiceReady(IService service)
    {
        var v = (VehicleDynamics.IVehicleService)service;
        cabinTransform = v.MainVehicle.GetComponentInVehicle<VPPIntegration>().cameraTarget.transform; 

        forwardAngleDiff = Vector3.SignedAngle(cabinTransform.forward, transform.forward, cabinTransform.right);
        init = true;
    }

    void Start()
    {

    }

    void Update()
    {
        if (init)
            transform.forward = Quaternion.AngleAxis(forwardAngleDiff, cabinTransform.right) * cabinTransform.forward;

    }
}
