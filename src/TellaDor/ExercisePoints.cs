/*
 * Holds an exercise's security and efficiency scores as strings, written to XML as SECURITY_POINTS
 * and EFFICIENCY_POINTS.
 */
namespace TellaDor {
	using System.Xml.Serialization;

	public class ExercisePoints {
		[XmlElement("SECURITY_POINTS")]
		public string SecurityPoints {get; set;}

		[XmlElement("EFFICIENCY_POINTS")]
		public string EfficiencyPoints {get; set;}

		public override string ToString ()
		{
			return string.Format ("[ExercisePoints: SecurityPoints={0}, EfficiencyPoints={1}]", SecurityPoints, EfficiencyPoints);
		}
	}
}
