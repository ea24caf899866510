using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains all the physics elements about a traffic vehicle
/// </summary>
public class JALTALORTrafficVehiclePhysicsDescriptor : MonoBehaviour
{
    [SerializeField] List<WheelCollider> _frontWheels;

    [SerializeField] List<WheelCollider> _backWheels;

    [SerializeField] Collider _collider;

    public List<WheelCollider> FrontWheels => _frontWheels;

    public List<WheelCollider> BackWheels => _backWheels;

    /// <summary>
    /// Single collider for the whole vehicle body.
    /// </summary>
    public Collider VehicleCollider => _collider;
}
