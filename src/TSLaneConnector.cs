/*
 * Serializable data for one connector joining lanes: its end points, control and sampled points,
 * linked lane indices, and its stop, reservation, priority and traffic-light state. Unity
 * serializes the fields directly, while the XML attributes give them element names for
 * XmlSerializer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class TSLaneConnector
{
    public enum Direction
    {
        Left,
        Right,
        Straight
    }

    [XmlElement("startingPoint")]
    public Vector3 conectorA = Vector3.zero;
    
    [XmlElement("endingPoint")]
    public Vector3 conectorB = Vector3.zero;

    [XmlArray("middleControlPoints"), XmlArrayItem("point")]
    public List<Vector3> middlePoints = new List<Vector3>();

    [SerializeField]
    [XmlArray("allPoints"), XmlArrayItem("point")]
    public TSPoints[] points;

    [XmlElement("nextLane")]
    public int nextLane;

    [XmlElement("previousLane")]
    public int previousLane;

    [XmlElement("stop")]
    public bool forcedStop;

    [XmlElement("userStop")]
    public bool userForcedStop;
    
    [XmlElement("isReserved")]
    public bool isReserved;

    [XmlElement("isRequested")]
    public bool isRequested;

    [XmlElement("totalDistance")]
    public float totalDistance;

    /// <summary>
    /// XML form of vehicleType, which is marked XmlIgnore; the getter and setter cast between the
    /// enum and its integer value.
    /// </summary>
    [XmlElement("vehicleType")]
    public int vehicleTypeMask
    {
        get
        {
            return (int)vehicleType;
        }
        set
        {
            vehicleType = (TSLaneInfo.VehicleType)value;
        }
    }

    /// <summary>
    /// A set, so adding the same id twice keeps a single entry.
    /// </summary>
    [XmlArray("reservationIDs"), XmlArrayItem("id")]
    public HashSet<int>                             reservedByID = new HashSet<int>();

    [XmlElement("randomWeight")]
    public float randomWeight;

    [XmlElement("priority")]
    public int                                  priority = 1;

    [XmlElement("trafficLightReserved")]
    public bool                                 connectorReservedByTrafficLight;

    [XmlElement("direction")]
    public Direction direction = Direction.Straight;

    /// <summary>
    /// Starts at -1 until a green time is assigned.
    /// </summary>
    [XmlElement("remainingGreenLightTime")]
    public float                                remainingGreenLightTime = -1;

    /// <summary>
    /// Starts at -1, which matches no VehicleType member; it reaches XML only through
    /// vehicleTypeMask.
    /// </summary>
    [XmlIgnore]
    public TSLaneInfo.VehicleType               vehicleType = (TSLaneInfo.VehicleType)(-1);

    [XmlElement("othersConnectors")]
    public HashSet<TSLaneConnector>             OtherConnectors = new HashSet<TSLaneConnector>();
}
