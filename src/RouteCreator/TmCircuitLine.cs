/*
 * Holds one circuit line for XML: its id, name, colour, width, floor points and the Settings of
 * each node. The live node list is XML-ignored. nodeSettingsSerializable is the bridge between the
 * two: it returns settings taken from the nodes when they exist, and otherwise the stored list.
 * controlPath and lineRendererPath just forward to the node list's cached arrays.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace RouteCreator
{
    [Serializable]
    public class TmCircuitLine
    {
        private List<Settings> _nodeSettingsSerializable;

        /// <summary>
        /// Leaves the backing settings list null, so the nodeSettingsSerializable getter always
        /// builds it fresh from the nodes.
        /// </summary>
        public TmCircuitLine(Vector3 initPos, int routeId, int intNameId)
        {
            Id = routeId;
            Name = string.Format("CircuitLine_{0}", intNameId);
        }
        public TmCircuitLine()
        {
            _nodeSettingsSerializable = new List<Settings>();
        }

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlIgnore]
        public CircuitLineNodeCustomList<TmCircuitLineNode> nodes = new CircuitLineNodeCustomList<TmCircuitLineNode>();

        [XmlArrayItem("circuitLineNode", Type = typeof(Settings))]
        [XmlArray("circuitLineNodes")]
        public List<Settings> nodeSettingsSerializable
        {
            get
            {
                // With no backing list, the current node settings are returned without being
                // stored.
                if (ObjectUtil.IsNull(_nodeSettingsSerializable))
                {
                    return nodes.SettingsList();
                }

                // A node list built by the default constructor that has never been mutated returns
                // null here. In that case the stored list, such as one set by deserialization, is
                // returned unchanged. Otherwise the stored list is replaced by the nodes' current
                // settings. Reading LineRendererPath also rebuilds the node arrays if they are
                // dirty.
                if (ObjectUtil.IsNotNull(nodes.LineRendererPath))
                {
                    _nodeSettingsSerializable = nodes.SettingsList();
                }

                return _nodeSettingsSerializable; 
            }
            set { _nodeSettingsSerializable = value; }
        }

        [XmlElement("lineColor")]
        public Color LineColor { get; set; } = new Color(1, 1, 1, 1);

        [XmlElement("lineWidth")]
        public float LineWidth { get; set; } = -1f;  

        [XmlIgnore]
        public Transform[] controlPath { get { return nodes.ControlPath; } }
        [XmlIgnore]
        public Transform[] lineRendererPath
        {
            get { return nodes.LineRendererPath; }
        }
        [XmlArrayItem("floorPoint", Type = typeof(Vector3))]
        [XmlArray("floorPoints")]
        public List<Vector3> floorPoints { get; set; } = new List<Vector3>();
    }
}
