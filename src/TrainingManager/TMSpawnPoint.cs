/*
 * XML-serialisable spawn point. Id, name and flags are attributes, while position and angle are
 * child elements. The scripts list starts empty rather than null and is written as "scripts" with
 * one "script" element per entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
    [Serializable]
    public class TMSpawnPoint
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        [XmlArray("scripts"), XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();


        [XmlAttribute("initialSpawnPoint")]
        public bool InitialSpawnPoint { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }
    }
}
