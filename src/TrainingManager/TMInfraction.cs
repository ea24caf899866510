using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    /// <summary>
    /// Infraction evaluated in the exercise, by its scoring-service id, with the license points
    /// it takes away.
    /// </summary>
    [Serializable]
    public class TMInfraction
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("points")]
        public int Points { get; set; }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public TMInfraction()
        {
        }

        public TMInfraction(string id, int points)
        {
            Id = id;
            Points = points;
        }
    }
}
