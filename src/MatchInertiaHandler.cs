using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Utility;
using TellaDor.Vehicles;

public class MatchInertiaHandler : IUserVehicleBehaviourDeprecated
{

    /// <summary>
    /// Adjusts the other vehicle's inertia from this vehicle when this vehicle carries a
    /// MatchInertia component.
    /// </summary>
    public static void Setup(VehicleBase vehicle, VehicleBase otherVehicle)
    {
        var match = vehicle.GetComponentInChildren<MatchInertia>();
        if(match != null)
        {
            //Check if is a trailer or similar that is kinematic by default
            bool isKinematic = vehicle.cachedRigidbody.isKinematic;

            //...in that case, we need to set it to no-kinematic so we can change the inertia tensor from the engine
            vehicle.cachedRigidbody.isKinematic = false;

            //Set the local reference of the vehicle to utilize our approach to matching
            match.otherRigidbody = otherVehicle.cachedRigidbody;
            // Puts back the original kinematic state once the reference is assigned.
            vehicle.cachedRigidbody.isKinematic = isKinematic;

            Match(otherVehicle.cachedRigidbody, vehicle.cachedRigidbody, match.matchInertiaFactor);
        }
    }

    private static void Match(Rigidbody toRigidbody, Rigidbody fromRigidbody, float matchInertiaFactor)
    {
        // Scales by the mass ratio, e.g. a 2000 kg target against a 1000 kg source doubles the
        // source's inertia magnitude before the factor applies.
        float ratio = toRigidbody.mass / fromRigidbody.mass;
        float goalMagnitude = fromRigidbody.inertiaTensor.magnitude * ratio * matchInertiaFactor;

        // Keeps the target's tensor direction and never lets its magnitude fall below that of
        // (1,1,1), about 1.73.
        toRigidbody.inertiaTensor = toRigidbody.inertiaTensor.normalized * Mathf.Max(goalMagnitude, Vector3.one.magnitude);
    }

    public void OnUpdate()
    {

    }

    public void OnFixedUpdate()
    {
    }
}
