/*
 * Wraps one exercise configuration read from EXERCISE_CONFIG; ToString prints it through that
 * object's own ToString.
 */
using System.Xml.Serialization;

namespace TellaDor
{
	public class ScheduledExercise
	{

		[XmlElement("EXERCISE_CONFIG")]
		public ExerciseConfig ExerciseConfig { get; set; }

		public override string ToString()
		{
			return string.Format("[ScheduledExercise: ExerciseConfig={0}]", ExerciseConfig);
		}
	}
}
