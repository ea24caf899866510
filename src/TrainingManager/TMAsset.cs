using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
    /// <summary>
    /// Placed asset: the prefab it is spawned from, its pose and its scripts; position, angle and
    /// size are XML elements, the rest are attributes.
    /// </summary>
    [Serializable]
    public class TMAsset
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("prefab")]
        public string Prefab { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        [XmlElement("size")]
        public Vector3 Size { get; set; } = Vector3.one;

        /// <summary>
        /// Starts as an empty list, never null.
        /// </summary>
        [XmlArray("scripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Indication assets only: whether the indication oscillates vertically, and its colour
        /// code (1 is white).
        /// </summary>
        [XmlAttribute("vertical")]
        public bool Vertical { get; set; }

        [XmlAttribute("color")]
        public int Color { get; set; }
    }

    /// <summary>
    /// Asset of the logistics simulation; stored like TMAsset in its own list of the exercise.
    /// </summary>
    [Serializable]
    public class TMLogSimAsset : TMAsset
    {
    }
}
