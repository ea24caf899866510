/*
 * XML-serialisable aliased text entry; Locked is kept as a string, so whatever text the attribute
 * holds is preserved.
 */
using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    [Serializable]
    public class TMText
    {
        [XmlAttribute("alias")]
        public string Alias { get; set; }

        [XmlAttribute("text")]
        public string Text { get; set; }

        [XmlAttribute("locked")]
        public string Locked { get; set; }
    }
}
