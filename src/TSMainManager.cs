/*
 * Unity component holding the road network's lane array plus generation settings such as sampling
 * resolution, line width, curve speed multipliers and scale, along with editor menu indices. Its
 * nested preset classes pair a vehicle or lane category with a display name for the lists below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;


/// <summary>
/// Unity adds a TSTrafficLightCheck whenever this component is added and blocks removing it while
/// this one exists.
/// </summary>
[RequireComponent(typeof(TSTrafficLightCheck))]
public class TSMainManager : MonoBehaviour
{
    public float                        visualLinesWidth = 5;
    public float                        resolution = 4;
    public float resolutionConnectors = 2.3f;

    [SerializeField]
    [XmlArray("Lanes"), XmlArrayItem("Lane")]
    public TSLaneInfo[]                                         lanes;
    public int                          menuSelection;
    public int                          laneMenuSelection;
    public int                          connectionsMenuSelection;
    public int                          settingsMenuSelection;

    public TSLaneInfo.LaneTypeInfo      defaultLaneInfo;
    public bool                         junctionsProcessed;
    public float                        laneCurveSpeedMultiplier = 0.7f;
    public float                        connectorsCurveSpeedMultiplier = 0.7f;
    /// <summary>
    /// -1 matches no VehicleType member, as in the lane and connector defaults.
    /// </summary>
    public TSLaneInfo.VehicleType       defaultVehicleType = (TSLaneInfo.VehicleType)(-1);

    [SerializeField] 
    public List<VehicleTypePresets>     vehicleTypePresets = new List<VehicleTypePresets>();

    public float                        scaleFactor = 1f;

    [SerializeField]
    public List<LaneTypeInfo> laneType = new List<LaneTypeInfo>();
    
    #region EditorOnly

    [System.Serializable]
    public class VehicleTypePresets
    {
        public TSLaneInfo.VehicleType vehicleType;
        public string name;
    }

    [System.Serializable]
    public class LaneTypeInfo
    {
        public TSLaneInfo.LaneTypeInfo laneType;
        public string name;
    }

    #endregion
}
