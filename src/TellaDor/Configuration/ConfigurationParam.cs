using System;
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// One value a configuration parameter can take (ConfigurationParameters.xml): the stored value
    /// and the localization keys of its title, description and shown text.
    /// </summary>
    [Serializable]
    public class ConfigurationParamValue
    {
        [XmlAttribute] public string ID { get; set; }
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Value { get; set; }
        [XmlAttribute] public string ShowValueAs { get; set; }
        [XmlAttribute] public string Icon { get; set; }

        public ConfigurationParamValue Clone()
        {
            return (ConfigurationParamValue)MemberwiseClone();
        }
    }

    /// <summary>
    /// A configuration parameter of the configuration menu: key and current value, texts, and the
    /// values it can take.
    /// </summary>
    [Serializable]
    public class ConfigurationParam : BaseParam
    {
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        /// <summary>
        /// What pressing the parameter's button does, and the program and argument it uses.
        /// </summary>
        [XmlAttribute] public string ButtonAction { get; set; }
        [XmlAttribute] public string Path { get; set; }
        [XmlAttribute] public string Argument { get; set; }

        [XmlArrayItem]
        public ConfigurationParamValue[] Values { get; set; } = new ConfigurationParamValue[0];

        /// <summary>
        /// A copy of each value, so the copies can be changed without touching these.
        /// </summary>
        [XmlIgnore]
        public ConfigurationParamValue[] ClonedValues
        {
            get { return Values == null ? null : Values.Select(v => v.Clone()).ToArray(); }
        }

        public ConfigurationParam()
        {
        }

        public ConfigurationParam(string key, string value, string title, string description) : base(key, value)
        {
            Title = title;
            Description = description;
        }
    }
}
