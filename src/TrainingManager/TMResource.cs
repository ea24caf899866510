/*
 * XML-serialisable record of one resource, with every property written as an attribute;
 * XmlSerializer writes StartingItem as "true" or "false".
 */
using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    [Serializable]
    public class TMResource
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("path")]
        public string Path { get; set; }

        [XmlAttribute("checksum")]
        public string Checksum { get; set; }

        [XmlAttribute("startingitem")]
        public bool StartingItem { get; set; }

        [XmlAttribute("alias")]
        public string Alias { get; set; }
    }
}
