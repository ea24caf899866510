/*
 * Holds a list of monitor ids and a frequency value for telemetry, which XmlSerializer reads and
 * writes.
 */
using UnityEngine;

namespace TellaDor
{
    public class ExerciseTelemetryConfiguration
    {
        private string[] m_monitorids;
        private float m_frequency;
        public ExerciseTelemetryConfiguration() { }
        public ExerciseTelemetryConfiguration(string[] monitorids,
            float m_frequency)
        {
            this.m_monitorids = monitorids;
            this.m_frequency = m_frequency;
        }

        /// <summary>
        /// XmlElement on an array writes each id as its own repeated monitorids element, with no
        /// wrapping array element.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string[] monitorids
        {
            get { return m_monitorids; }
            set { m_monitorids = value; }
        }

        [System.Xml.Serialization.XmlAttribute]
        public float frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; }
        }
    }
}
