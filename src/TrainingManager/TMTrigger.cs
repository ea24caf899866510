/*
 * XML-serialisable trigger volume. Position, angle and size are written as Vector3 child elements,
 * and id, name, enabled, visible and halo type as attributes. Its scripts list starts empty rather
 * than null and is serialised as "scripts" with one "script" element per entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
    [Serializable]
    public class TMTrigger
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        [XmlElement("size")]
        public Vector3 Size { get; set; }

        [XmlArray("scripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        [XmlAttribute("visible")]
        public bool Visible { get; set; }

        [XmlAttribute("haloType")]
        public int HaloType { get; set; }
    }
}
