// Stand-in for the traffic-system asset's car AI: the path state the spawner primes, the on/off switch, and a plain motion along the lane points (no physics).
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

    private TSMainManager _manager;

    public void Enable(bool enable) { enabled = enable; gameObject.SetActive(enable); }

    public void ResetValuesForStoppedEmergencyVehiclesToRespawn() { fullStop = false; ForcedRespawn = false; }

    // Heads for currenPoint (lane point previousWaypointCurve of the navigation's lane) at the lane's speed capped by
    // MaxCarSpeed, through its rigidbody's velocity when it has one; past the lane's last point it takes the next lane
    // of the navigation's path from its first point, and stops where the path ends.
    private void FixedUpdate()
    {
        TSNavigation navigation = GetComponent<TSNavigation>();
        if (_manager == null) _manager = FindObjectOfType<TSMainManager>();
        if (fullStop || currenPoint == null || navigation == null || _manager == null || _manager.lanes == null) return;
        TSLaneInfo[] lanes = _manager.lanes;
        float speed = Mathf.Min(lanes[navigation.currentLane].localizedMaxSpeed, MaxCarSpeed);
        Vector3 toPoint = currenPoint.point - transform.position;
        toPoint.y = 0f;
        if (toPoint.magnitude <= speed * Time.fixedDeltaTime)
        {
            navigation.currentWaypoint = previousWaypointCurve++;
            if (previousWaypointCurve >= lanes[navigation.currentLane].points.Length)
            {
                fullStop = navigation.nextLanesPath.Count == 0;
                if (!fullStop)
                {
                    navigation.currentLane = navigation.nextLanesPath[0].lane;
                    navigation.nextLanesPath.RemoveAt(0);
                    navigation.AddNextTrackToPath();
                    previousWaypointCurve = 0;
                }
            }
            currenPoint = lanes[navigation.currentLane].points[Mathf.Min(previousWaypointCurve, lanes[navigation.currentLane].points.Length - 1)];
            toPoint = currenPoint.point - transform.position;
            toPoint.y = 0f;
        }

        Vector3 velocity = fullStop ? Vector3.zero : toPoint.normalized * speed;
        if (velocity != Vector3.zero) transform.rotation = Quaternion.LookRotation(velocity);
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null) body.velocity = velocity;
        else transform.position += velocity * Time.fixedDeltaTime;
    }
}
