using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
    /// <summary>
    /// Pallet placed in the exercise: pose, load type and weight, shader and whether it is
    /// simulated with physics.
    /// </summary>
    [Serializable]
    public class TMPallet
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        /// <summary>
        /// Starts as an empty list, so a pallet read from XML without a scripts element has no
        /// scripts rather than null.
        /// </summary>
        [XmlArray("scripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();

        /// <summary>
        /// True unless the XML sets the attribute; Physics below defaults the same way.
        /// </summary>
        [XmlAttribute("enabled")]
        public bool Enabled { get; set; } = true;

        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("weight")]
        public float Weight { get; set; }

        [XmlAttribute("shaderType")]
        public int ShaderType { get; set; }

        [XmlAttribute("physics")]
        public bool Physics { get; set; } = true;
    }
}
