/*
 * Serializable description of one lane: its end points, sampled points, outgoing connectors,
 * occupancy, speed limit, width, neighbouring-lane links and vehicle permissions. Enum-typed
 * fields are marked XmlIgnore and reach XML through integer wrapper properties that cast in both
 * directions. FormerlySerializedAs lets Unity load data saved under the earlier field names. The
 * nested enums define the vehicle and auxiliary lane categories used here and by connectors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using System.Xml.Serialization;


[System.Serializable]
public class TSLaneInfo
{
    [FormerlySerializedAs("conectorA")]
    [XmlElement("StartingPoint")]
    public Vector3                              StartingPoint;

    [FormerlySerializedAs("conectorB")]
    [XmlElement("EndingPoint")]
    public Vector3                              EndPoint;

    [SerializeField]
    [XmlArray("AllPoints"), XmlArrayItem("point")]
    public TSPoints[]                           points;

    [SerializeField]
    [XmlArray("Connectors"), XmlArrayItem("connector")]
    public TSLaneConnector[]                    connectors;

    [XmlArray("MiddleControlPoints"), XmlArrayItem("ControlPoint")]
    public List<Vector3>                    middlePoints = new List<Vector3>();

    [XmlElement("Ocupation")]
    public float                                totalOcupation;

    [XmlElement("TotalDistance")]
    public float                                totalDistance;

    [XmlElement("LaneWidth")]
    public float                            laneWidth = 2.5f;

    /// <summary>
    /// Defaults to -1, which matches no named member.
    /// </summary>
    [XmlIgnore]
    public TSLaneInfo.VehicleType               vehicleType = (TSLaneInfo.VehicleType)(-1);

    [XmlElement("MaxSpeedAllowed")]
    public float                                maxSpeed = 50;

    [XmlElement("VehicleTypeMask")]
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
    /// Starts at -1, outside any valid array index, as does the left link below.
    /// </summary>
    [XmlElement("RightLinkIndex")]
    public int                                  laneLinkRight = -1;

    [XmlElement("LeftLinkIndex")]
    public int                                  laneLinkLeft = -1;

    [XmlElement("TrafficDensity")]
    public float                                trafficDensity = 1;

    [XmlElement("MaxOcupation")]
    public float                                maxTotalOcupation = 75;

    /// <summary>
    /// Serialized to XML only through laneAuxInfoMask below.
    /// </summary>
    [XmlIgnore]
    public TSLaneInfo.LaneTypeInfo              laneAuxInfo;

    [XmlElement("LaneAuxInfoMask")]
    public int laneAuxInfoMask
    {
        get
        {
            return (int)laneAuxInfo;
        }
        set
        {
            laneAuxInfo = (TSLaneInfo.LaneTypeInfo)value;
        }
    }

    [XmlElement("key")]
    public string                               key = string.Empty;

    [XmlElement("OppositeDirectionInfraction")]
    public bool                                 oppositeDirectionInfraction = true;

    /// <summary>
    /// Runtime reference, kept out of XML.
    /// </summary>
    [XmlIgnore]
    public TSTrafficLight                       trafficLight;

    /// <summary>
    /// Has no XML attribute, but as a public field XmlSerializer still writes it under its field
    /// name.
    /// </summary>
    public int                                  localizedMaxSpeed;

    #region Enums

    /// <summary>
    /// Members take the values 0 to 20 in order; the user_ entries mirror the plain ones.
    /// </summary>
    public enum VehicleType
    {
        Taxi, Bus, Light, Medium, Heavy, Train, Heavy_Machinery, 
        Pedestrians, BRT_Bus, user_Taxi, user_Bus, user_Light,
        user_Medium, user_Heavy, user_Train, user_Heavy_Machinery,
        user_Pedestrians, user_BRT_Bus, Cyclist, user_Cyclist, Railway
    }

    /// <summary>
    /// Values 0 to 2, stored as an int by laneAuxInfoMask.
    /// </summary>
    public enum LaneTypeInfo
    {
        Bridge, AdjacentLanesToTheLeft, Ceiling
    }

    #endregion
}
