using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TrainingManager;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// XML-serialisable free route (FreeRouteData element): the entity that drives it, its speed
    /// (m/s) and loop, the extra entities that follow it, its scripts and its nodes. The live node
    /// list is ignored by the serializer; only each node's Settings are written.
    /// </summary>
    [Serializable]
    public class TMFreeRouteData
    {
        private List<FreeRouteNode.Settings> _nodeSettingsSerializable;
        private TMFreeRouteData _initValues;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public TMFreeRouteData()
        {
            _nodeSettingsSerializable = new List<FreeRouteNode.Settings>();
        }

        /// <summary>
        /// A new route takes the default initial speed (given in km/h) and loop; initPos is where
        /// the first node is created, by the controller.
        /// </summary>
        public TMFreeRouteData(Vector3 initPos, int routeId, RouteDefaultSettings defaults, string routeName)
        {
            id = routeId;
            name = routeName;
            characterPosition = initPos;
            if (defaults != null)
            {
                initialSpeed = defaults.initialSpeedInKmh / 3.6f;
                loop = defaults.loop;
            }
        }

        [XmlAttribute("id")] public int id;
        [XmlAttribute("name")] public string name;
        [XmlAttribute("prefab")] public string prefab;
        [XmlElement("initialSpeed")] public float initialSpeed;
        [XmlElement("loop")] public bool loop;
        [XmlElement("chased")] public bool chased;
        [XmlElement("extraEntities")] public bool extraEntities;
        [XmlElement("extraEntitySeconds")] public float extraEntitySeconds;
        [XmlElement("extraEntityRandomize")] public bool extraEntityRandomize;
        [XmlElement("extraEntitySecRandomizePercentage")] public int extraEntitySecRandomizePercentage;
        [XmlElement("extraEntitiesRandomizeList")] public RandomVehicleList extraEntitiesRandomizeList;
        [XmlElement("characterPosition")] public Vector3 characterPosition;
        [XmlElement("characterRotation")] public Vector3 characterRotation;

        [XmlArray("scripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();

        [XmlIgnore]
        public FreeRouteNodeCustomList nodes = new FreeRouteNodeCustomList();

        /// <summary>
        /// While live nodes exist their settings are written; after loading, the loaded settings
        /// are returned until nodes are made from them.
        /// </summary>
        [XmlArray("freeRouteNodes"), XmlArrayItem("freeRouteNode", Type = typeof(FreeRouteNode.Settings))]
        public List<FreeRouteNode.Settings> nodeSettingsSerializable
        {
            get
            {
                if (nodes.NodeCount > 0)
                {
                    _nodeSettingsSerializable = nodes.NodeSettings.ToList();
                }
                return _nodeSettingsSerializable;
            }
            set { _nodeSettingsSerializable = value; }
        }

        [XmlArray("floorPoints"), XmlArrayItem("floorPoint", Type = typeof(Vector3))]
        public List<Vector3> floorPoints { get; set; } = new List<Vector3>();

        [XmlIgnore]
        public Transform[] ControlPath { get { return nodes.ControlPath; } }

        [XmlIgnore]
        public Transform[] LineRendererPath { get { return nodes.LineRendererPath; } }

        /// <summary>
        /// Keeps the values the route starts with, so resetToInitValues can put them back after the
        /// exercise changed them.
        /// </summary>
        public void createInitDataStruct()
        {
            _initValues = (TMFreeRouteData)MemberwiseClone();
        }

        public void resetToInitValues()
        {
            if (_initValues == null)
            {
                return;
            }
            prefab = _initValues.prefab;
            initialSpeed = _initValues.initialSpeed;
            loop = _initValues.loop;
            chased = _initValues.chased;
            extraEntities = _initValues.extraEntities;
            extraEntitySeconds = _initValues.extraEntitySeconds;
            extraEntityRandomize = _initValues.extraEntityRandomize;
            extraEntitySecRandomizePercentage = _initValues.extraEntitySecRandomizePercentage;
            extraEntitiesRandomizeList = _initValues.extraEntitiesRandomizeList;
        }
    }
}
