using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    /// <summary>
    /// What the exercise shows the driver: the goals at start, the infraction counter and the
    /// infraction popups. All are on unless the template says otherwise.
    /// </summary>
    [Serializable]
    public class Options
    {
        [XmlAttribute("showGoalsAtStart")]
        public bool ShowGoalsAtStart { get; set; } = true;

        [XmlAttribute("showInfractionCounter")]
        public bool ShowInfractionCounter { get; set; } = true;

        [XmlAttribute("showInfractionPopups")]
        public bool ShowInfractionPopups { get; set; } = true;
    }
}
