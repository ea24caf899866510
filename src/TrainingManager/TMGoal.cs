using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    /// <summary>
    /// Exercise goal identified by its locution alias; Text is filled from the exercise locutions
    /// when the template is loaded, so only alias and repetitions are stored.
    /// </summary>
    [Serializable]
    public class TMGoal
    {
        [XmlAttribute("alias")]
        public string Alias { get; set; }

        [XmlAttribute("repetitions")]
        public int Repetitions { get; set; }

        [XmlIgnore]
        public string Text { get; set; }
    }
}
