using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

/// <summary>
/// Keeps the physics of networked objects with the side that owns them. On the simulator (the
/// server) networked bodies are simulated as usual. On a client that only mirrors the simulation
/// (the instructor station or a replay) the bodies of the networked objects it has no authority
/// over are made kinematic, so their synchronised positions are not fought by local physics; new
/// networked objects are picked up as they appear, and the bodies get back their own settings when
/// the manager is destroyed.
/// </summary>
public class NetworkPhysicsManager : MonoBehaviour, IInitializable
{
    /// <summary>
    /// Seconds between two looks for newly spawned networked objects.
    /// </summary>
    private const float ScanInterval = 1f;

    [InjectOptional]
    private ISimulatorModes simulatorModes;

    private readonly Dictionary<Rigidbody, bool> controlledBodies = new Dictionary<Rigidbody, bool>();
    private float nextScan;

    /// <summary>
    /// True when networked bodies are driven by the network instead of local physics.
    /// </summary>
    public bool PhysicsDrivenByNetwork { get; private set; }

    /// <summary>
    /// The bodies currently held kinematic by this manager.
    /// </summary>
    public int ControlledBodiesCount => controlledBodies.Count;

    public void Initialize()
    {
        PhysicsDrivenByNetwork = simulatorModes != null && (simulatorModes.IsInstructorMode() || simulatorModes.IsReplayMode());
        if (PhysicsDrivenByNetwork)
        {
            ScanNetworkObjects();
        }
    }

    private void FixedUpdate()
    {
        if (!PhysicsDrivenByNetwork || Time.time < nextScan)
        {
            return;
        }
        ScanNetworkObjects();
    }

    /// <summary>
    /// Makes kinematic the bodies of every networked object without local authority, and drops
    /// the bodies that have been destroyed.
    /// </summary>
    public void ScanNetworkObjects()
    {
        nextScan = Time.time + ScanInterval;

        var destroyed = new List<Rigidbody>();
        foreach (var body in controlledBodies.Keys)
        {
            if (body == null)
            {
                destroyed.Add(body);
            }
        }
        foreach (var body in destroyed)
        {
            controlledBodies.Remove(body);
        }

        foreach (NetworkIdentity identity in FindObjectsOfType<NetworkIdentity>())
        {
            if (identity.hasAuthority)
            {
                continue;
            }
            foreach (Rigidbody body in identity.GetComponentsInChildren<Rigidbody>(true))
            {
                if (!controlledBodies.ContainsKey(body))
                {
                    controlledBodies.Add(body, body.isKinematic);
                    body.isKinematic = true;
                }
            }
        }
    }

    private void OnDestroy()
    {
        foreach (var pair in controlledBodies)
        {
            if (pair.Key != null)
            {
                pair.Key.isKinematic = pair.Value;
            }
        }
        controlledBodies.Clear();
    }
}
