// Stand-in for the traffic-system asset's car AI: the path state the spawner primes and the on/off switch; nothing drives.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public float MaxCarSpeed = 50f;
    public int previousWaypointCurve;
    public int nextPathIndex;
    public int lane;
    public float segDistance;
    public TSPoints currenPoint;
    public TSLaneConnector currentConnector;
    public List<float> brakeSpeeds = new List<float>();
    public List<Transform> players = new List<Transform>();
    public bool fullStop;
    public bool ForcedRespawn;
    public Action OnFarRange;

    public void Enable(bool enable) { enabled = enable; gameObject.SetActive(enable); }

    public void ResetValuesForStoppedEmergencyVehiclesToRespawn() { fullStop = false; ForcedRespawn = false; }
}
