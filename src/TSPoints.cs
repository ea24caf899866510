// Stand-in for the traffic-system asset's lane point: position, spacing to the next point, its reservation and the connector points that cross it.
using System;
using UnityEngine;

[Serializable]
public class TSPoints
{
    public Vector3 point;
    public float distanceToNextPoint;
    public int reservationID;
    public TSTrafficAI carwhoReserved;
    public TSConnectorOtherPoints[] otherConnectorsPoints = new TSConnectorOtherPoints[0];
}
