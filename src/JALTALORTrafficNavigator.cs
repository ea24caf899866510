using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's traffic navigation on top of the traffic system's: the spawner primes it with the
/// lane network and the lane point the car starts at. It keeps the car's share of the lanes it
/// occupies (a lane's occupation is a rounded percentage of its length), the speed limit the car
/// drives at and the next lane of its path, and gives its lanes and points back when the car is
/// parked.
/// </summary>
public class JALTALORTrafficNavigator : TSNavigation
{
    public TSLaneInfo[] lanes;
    public TSPoints[] waypoints;
    public TSPoints[] lastWaypoints;

    public int currentWaypointOnCar;
    public int previousWaypointSteer;
    public int lastLane;
    public int lastLaneIndex;
    public int lastConnectorIndex = -1;
    public int selectedConnector;
    public TSLaneConnector lastSelectedConnector;

    public bool travelingOnConector;
    public bool wasTravelingOnConnector;
    public bool starting;

    public Vector3 RelativeWaypointPosition;
    public Vector3 RelativeWaypointPositionOnCar;
    public float relativeWPosMagnitude;

    /// <summary>
    /// Speed limit the car drives at: the lane's, capped by the car's own top speed.
    /// </summary>
    public float currentMaxSpeed;

    /// <summary>
    /// Length of the lane the car takes up, in metres (its depth).
    /// </summary>
    public float CarOcupationLenght { get; private set; }

    private JALTALORTrafficAI _trafficAI;

    /// <summary>
    /// Lanes whose occupation this car raised, once per raise, so that each share is given back.
    /// </summary>
    private readonly List<int> _ocupiedLanes = new List<int>();

    /// <summary>
    /// Takes the car's AI and starts clean: no lane shares, reservations or queued path.
    /// </summary>
    public void Initialize()
    {
        _trafficAI = GetComponent<JALTALORTrafficAI>();
        ReleaseLanes();
        nextLanesPath.Clear();
        travelingOnConector = false;
        wasTravelingOnConnector = false;
        lastSelectedConnector = null;
        lastConnectorIndex = -1;
        SetCarOccupationLength();
    }

    /// <summary>
    /// The car's depth as the spawner measured it; before that, the depth of its renderers' bounds,
    /// measured as the spawner does.
    /// </summary>
    public void SetCarOccupationLength()
    {
        if (_trafficAI == null)
            _trafficAI = GetComponent<JALTALORTrafficAI>();

        float length = _trafficAI != null ? _trafficAI.carDepth : 0f;
        if (length <= 0f)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            if (renderers.Length > 0)
            {
                Bounds bounds = renderers[0].bounds;
                for (int i = 1; i < renderers.Length; i++)
                    bounds.Encapsulate(renderers[i].bounds);
                length = bounds.size.z;
            }
        }
        CarOcupationLenght = length;
    }

    /// <summary>
    /// Notes a lane whose occupation the caller has just raised by this car's share.
    /// </summary>
    public void AddOcupiedLane(int lane)
    {
        _ocupiedLanes.Add(lane);
    }

    /// <summary>
    /// Sets and returns the speed limit of the current lane, capped by the car's top speed.
    /// </summary>
    public float GetLaneMaxSpeed()
    {
        if (lanes == null || currentLane < 0 || currentLane >= lanes.Length || lanes[currentLane] == null)
            return currentMaxSpeed;

        float laneMaxSpeed = lanes[currentLane].localizedMaxSpeed;
        currentMaxSpeed = _trafficAI != null ? Mathf.Min(laneMaxSpeed, _trafficAI.MaxCarSpeed) : laneMaxSpeed;
        return currentMaxSpeed;
    }

    /// <summary>
    /// With no path queued, picks the next lane among the current lane's connectors open to the
    /// car's vehicle type (the same type mask the spawner checks on lanes), at random.
    /// </summary>
    public override void AddNextTrackToPath()
    {
        if (nextLanesPath.Count > 0 || lanes == null || currentLane < 0 || currentLane >= lanes.Length)
            return;

        TSLaneConnector[] connectors = lanes[currentLane].connectors;
        if (connectors == null || connectors.Length == 0)
            return;

        var open = new List<int>();
        for (int i = 0; i < connectors.Length; i++)
        {
            if (connectors[i] == null)
                continue;
            if (_trafficAI == null || ((int)connectors[i].vehicleType & (1 << (int)_trafficAI.myVehicleType)) != 0)
                open.Add(i);
        }
        if (open.Count == 0)
            return;

        int connector = open[Random.Range(0, open.Count)];
        selectedConnector = connector;
        nextLanesPath.Add(new TSNextLaneSelection(connectors[connector].nextLane, connector, true));
    }

    /// <summary>
    /// A parked car holds no lane share and no lane point.
    /// </summary>
    private void OnDisable()
    {
        ReleaseLanes();
    }

    /// <summary>
    /// Gives back this car's share of each lane it raised and the points it reserved.
    /// </summary>
    private void ReleaseLanes()
    {
        if (lanes != null)
        {
            foreach (int lane in _ocupiedLanes)
            {
                if (lane < 0 || lane >= lanes.Length || lanes[lane] == null || lanes[lane].totalDistance <= 0f)
                    continue;
                float share = Mathf.Round((CarOcupationLenght / lanes[lane].totalDistance) * 100);
                lanes[lane].totalOcupation = Mathf.Max(0f, lanes[lane].totalOcupation - share);
            }

            int id = GetInstanceID();
            foreach (TSReservedPoints reserved in reservedPoints)
            {
                TSPoints point = ReservedPoint(reserved);
                if (point != null && point.reservationID == id)
                {
                    point.reservationID = 0;
                    point.carwhoReserved = null;
                }
            }
        }
        _ocupiedLanes.Clear();
        reservedPoints.Clear();
    }

    private TSPoints ReservedPoint(TSReservedPoints reserved)
    {
        if (reserved.lane < 0 || reserved.lane >= lanes.Length || lanes[reserved.lane] == null)
            return null;
        TSPoints[] points = reserved.connector < 0
            ? lanes[reserved.lane].points
            : (lanes[reserved.lane].connectors != null && reserved.connector < lanes[reserved.lane].connectors.Length
                ? lanes[reserved.lane].connectors[reserved.connector].points
                : null);
        return points != null && reserved.point >= 0 && reserved.point < points.Length ? points[reserved.point] : null;
    }
}
