using System;
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// One value an exercise parameter can take (ExerciseParameters.xml): the stored value, the
    /// localization keys of its title, description and shown text, and its icons.
    /// </summary>
    [Serializable]
    public class ExerciseParamValue
    {
        [XmlAttribute] public string ID { get; set; }
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Value { get; set; }
        [XmlAttribute] public string ShowValueAs { get; set; }
        [XmlAttribute] public string Icon { get; set; }
        [XmlAttribute] public string MiniIcon { get; set; }
        [XmlAttribute] public string HeadBackground { get; set; }
        [XmlAttribute] public string Atlas { get; set; }
        /// <summary>
        /// Key and value rows that the parameters screen shows under a vehicle or a scene.
        /// </summary>
        [XmlElement("AdditionalInfo")] public BaseParam[] AdditionalInfo { get; set; } = new BaseParam[0];
        [XmlAttribute] public string Reference { get; set; }
        /// <summary>
        /// Scenario values read as "1" or "0": what the scenario offers to the instructor's panels,
        /// and "0" for the Unity environment in DebugEnvironment.
        /// </summary>
        [XmlAttribute] public string AllowsChains { get; set; } = "0";
        [XmlAttribute] public string HasTrainRail { get; set; } = "0";
        [XmlAttribute] public string HasLoadableDumpers { get; set; } = "0";
        [XmlAttribute] public string HasCrossingEntities { get; set; } = "0";
        [XmlAttribute] public string HasLateralAdherence { get; set; } = "0";
        [XmlAttribute] public string HasWeatherModifiers { get; set; } = "0";
        [XmlAttribute] public string HasTerrainModifiers { get; set; } = "0";
        [XmlAttribute] public string DebugEnvironment { get; set; }

        /// <summary>
        /// Scenario values: "1" when the scenario has traffic, and when its weather has intensity.
        /// </summary>
        [XmlAttribute] public string HasTraffic { get; set; } = "0";
        [XmlAttribute] public string HasIntensity { get; set; } = "0";

        public ExerciseParamValue()
        {
        }

        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, BaseParam[] additionalInfo)
        {
            ID = id;
            Title = title;
            Description = description;
            Value = value;
            ShowValueAs = showValueAs;
            Icon = icon;
            Atlas = atlas;
            AdditionalInfo = additionalInfo;
        }

        /// <summary>
        /// Returns a new value with every field of other.
        /// </summary>
        public ExerciseParamValue CopyExerciseParamValue(ExerciseParamValue other)
        {
            return (ExerciseParamValue)other.MemberwiseClone();
        }

        public ExerciseParamValue Clone()
        {
            return (ExerciseParamValue)MemberwiseClone();
        }

        public override string ToString()
        {
            return string.Format("[ExerciseParamValue: ID={0}, Value={1}, ShowValueAs={2}]", ID, Value, ShowValueAs);
        }
    }

    /// <summary>
    /// A category of exercise parameters, by its title key.
    /// </summary>
    [Serializable]
    public class ParamCategory
    {
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Icon { get; set; }

        public override bool Equals(object obj)
        {
            ParamCategory other = obj as ParamCategory;
            return other != null && other.Id == Id && other.Title == Title;
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).GetHashCode() ^ (Title ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// An exercise parameter of the parameter database: key and default value (attributes of
    /// BaseParam), its texts, category, an optional alias it can be looked up by, and the values
    /// it can take.
    /// </summary>
    [Serializable]
    public class ExerciseParam : BaseParam
    {
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Category { get; set; }
        [XmlAttribute] public string Alias { get; set; }

        [XmlArrayItem]
        public ExerciseParamValue[] Values { get; set; } = new ExerciseParamValue[0];

        /// <summary>
        /// A copy of each value, so the copies can be changed without touching these.
        /// </summary>
        [XmlIgnore]
        public ExerciseParamValue[] ClonedValues
        {
            get { return Values == null ? null : Values.Select(v => v.Clone()).ToArray(); }
        }

        public ExerciseParam()
        {
        }

        public ExerciseParam(string key, string value, string title, string description) : base(key, value)
        {
            Title = title;
            Description = description;
        }

        /// <summary>
        /// The value whose Value is value, or null.
        /// </summary>
        public ExerciseParamValue GetValue(string value)
        {
            return Values == null ? null : Values.FirstOrDefault(v => v.Value == value);
        }
    }
}
