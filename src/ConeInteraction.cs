/*
 * Lets a cone be knocked over by the user's vehicle and restores it on each completed spawn. After
 * a spawn, the cone is kinematic and its colliders are triggers. A solid collider on the
 * P_UserVehicle layer entering a NORMAL cone starts the knock-down. Collisions between the cone
 * and every vehicle and trailer collider are ignored, the cone becomes a dynamic body with solid
 * colliders and is launched from the vehicle's velocity, and a sound plays. OnSpawnCompleted
 * undoes all of this.
 */
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.Audio;
using UnityEngine;

public class ConeInteraction : MonoBehaviour
{
    public enum ConeStatus
    {
        NORMAL,
        KNOCKED,
        OFF
    }

    /// <summary>
    /// Only NORMAL cones react to triggers; a hit sets KNOCKED and a completed spawn resets it.
    /// </summary>
    public ConeStatus knockedDown = ConeStatus.NORMAL;

    private IVehicleService _vehicleService;
    private IVehicle _query;

    /// <summary>
    /// Write-only setter that lets callers replace the position restored on spawn, which Start
    /// otherwise captures.
    /// </summary>
    public Vector3 OriginalPosition
    {
        set { originalPosition = value; }
    }

    private Rigidbody rb;
    private Transform userVehicle;
    private Vector3 knockSpeed = new Vector3();
    private Collider[] colliders;
    /// <summary>
    /// Colliders of the vehicle that last hit the cone, kept so a respawn can re-enable collisions
    /// with them.
    /// </summary>
    private List<Collider> vehicleColliders;
    private RaycastHit hit;
    private Quaternion originalRotation;
    private Vector3 originalPosition;

    protected IGlobalAudioService globalAudioService;

    [Inject]
    private void ResolveDependencies(IVehicleService vs, IGlobalAudioService _globalAudioService)
    {
        _vehicleService = vs;
        globalAudioService = _globalAudioService;
        _vehicleService.OnCompletedSpawn += OnSpawnCompleted;
    }

    private void OnSpawnCompleted()
    {
        knockedDown = ConeStatus.NORMAL;
        // Kinematic with no gravity keeps the cone fixed at its restored pose until it is hit
        // again.
        rb.isKinematic = true;
        rb.useGravity = false;
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        // Trigger colliders let OnTriggerEnter notice the vehicle without any physical contact.
        DisableColliders();

        //Enable colliders with vehicle
        if (ObjectUtil.IsNotNull(vehicleColliders))
        {
            foreach (Collider vehicleCollider in vehicleColliders)
            {
                foreach (Collider cone in colliders)
                {
                    Physics.IgnoreCollision(vehicleCollider, cone, false);
                }
            }
        }
    }

    private void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();

        originalPosition = transform.position;
        originalRotation = transform.rotation;
    }

    void OnTriggerEnter(Collider other)
    {
        // Trigger volumes are ignored, so only solid colliders can knock the cone down.
        if (other.isTrigger) return;

        if (knockedDown != ConeStatus.NORMAL) return;

        if (LayerMask.LayerToName(other.gameObject.layer) == "P_UserVehicle")
        {
            userVehicle = other.transform;

            var vehicleRb = GetVehicleRigidbody(other);
            vehicleColliders = CollectAllColliders(vehicleRb);

            // Collisions with the vehicle are ignored before the cone's colliders turn solid, so
            // the cone never pushes against the vehicle that launched it.
            DisableInteractions();
            EnablePhysics();
            KnockDown(vehicleRb);
            PlayCollisionSound();
        }
    }

    /// <summary>
    /// Searches for a rigidbody on the hit object first, then its children, then its parents; it
    /// yields null if none is found.
    /// </summary>
    private Rigidbody GetVehicleRigidbody(Collider other)
    {
        Rigidbody vehicleRigidbody = other.gameObject.GetComponent<Rigidbody>();

        if (vehicleRigidbody != null) return vehicleRigidbody;

        vehicleRigidbody = other.gameObject.GetComponentInChildren<Rigidbody>();

        if (vehicleRigidbody != null) return vehicleRigidbody;

        vehicleRigidbody = other.gameObject.GetComponentInParent<Rigidbody>();

        return vehicleRigidbody;
    }

    private List<Collider> CollectAllColliders(Rigidbody vehicleRb)
    {
        vehicleColliders = new List<Collider>();

        vehicleColliders.AddRange(vehicleRb.gameObject.GetComponentsInChildren<Collider>());

        // Trailer colliders are added too, so trailers also pass through the falling cone.
        if (_vehicleService.Trailers.Length > 0)
        {
            for (int i = 0; i < _vehicleService.Trailers.Length; i++)
            {
                vehicleColliders.AddRange(_vehicleService.Trailers[i].GetComponentsInVehicle<Collider>());
            }
        }

        return vehicleColliders;
    }

    private void DisableInteractions()
    {
        foreach (Collider vehicleCollider in vehicleColliders)
        {
            foreach (Collider cone in colliders)
            {
                Physics.IgnoreCollision(vehicleCollider, cone);
            }
        }
    }

    private void EnablePhysics()
    {
        rb.isKinematic = false;
        rb.useGravity = true;
        EnableColliders();
    }

    private void KnockDown(Rigidbody vehicleRb)
    {
        // Example: a vehicle moving at 10 m/s sends the cone off at 15 m/s in the same direction.
        rb.velocity = vehicleRb.velocity * 1.5f;
        // Two torques of 20, built from the vehicle's right and forward directions, make the cone
        // tumble.
        rb.AddRelativeTorque(userVehicle.right * 20f);
        rb.AddRelativeTorque(userVehicle.forward * 20f);
        knockedDown = ConeStatus.KNOCKED;
    }

    private void PlayCollisionSound()
    {
        // The sound is played on the main vehicle's model rather than on the cone.
        globalAudioService.PlayEvent(AudioConstants.Event.Collision_Low,
            _vehicleService.MainVehicle.Model3D);
    }

    private void DisableColliders()
    {
        foreach (Collider c in colliders)
        {
            c.isTrigger = true;
        }
    }

    private void EnableColliders()
    {
        foreach (Collider c in colliders)
        {
            c.isTrigger = false;
        }
    }
} // end of ConeInteraction class
