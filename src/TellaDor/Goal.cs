/*
 * Describes one training goal and the times of its repetitions for XmlSerializer; every value is
 * kept as a string.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TellaDor
{
	public class Goal
    {
		[XmlArray("GOAL_TIMES"), XmlArrayItem("REPETITIONS_TIMES")]
		public List<RepetitionsTimes> GoalTimes;

		[XmlElement("GOAL_NAME")]
		public string Name { get; set; }

		[XmlElement("GOAL_DESCRIPTION")]
		public string Description { get; set; }

		[XmlElement("GOAL_REQUIRED")]
		public string Required { get; set; }

		[XmlElement("GOAL_ACHIEVED")]
		public string Achieved { get; set; }

		[XmlElement("GOAL_REPETITIONS")]
		public string GoalRepetitions { get; set; }

		public Goal()
		{

			// Created here so that ToString and callers can read GoalTimes or add to it without
			// first checking for null.
			GoalTimes = new List<RepetitionsTimes>();
		}

		public override string ToString()
		{
			// With two entries the tail reads GoalTimes=[RepetitionsTimes: Time=a,
			// Type=b],[RepetitionsTimes: Time=c, Type=d]]; an empty list leaves GoalTimes=
			// followed directly by ].
			return "[Goal: Name=" + Name + ", Description=" + Description +
			", Required=" + Required + ", Achieved=" + Achieved +
			", GoalRepetitions=" + GoalRepetitions +
			", GoalTimes=" + string.Join(",", GoalTimes.ToArray().Select(x => x.ToString()).ToArray()) + "]";
		}
	}

	public class RepetitionsTimes
	{

		[XmlElement("TIME")]
		public string Time { get; set; }

		[XmlElement("TYPE")]
		public string Type { get; set; }

		public override string ToString()
		{
			return "[RepetitionsTimes: Time=" + Time + ", Type=" + Type + "]";
		}
	}
}
