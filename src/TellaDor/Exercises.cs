/*
 * XmlSerializer shapes for a set of courses and their exercises. Exercises holds a state code from
 * EXERCISE_STATE plus the courses under COURSES/COURSE, and each Course holds its exercises under
 * EXERCISES/EXERCISE.
 */
using System;
using System.Xml.Serialization;

namespace TellaDor
{
	public class Exercises
	{

		[XmlElement("EXERCISE_STATE")]
		public string State { get; set; }

		[XmlArray("COURSES"), XmlArrayItem("COURSE")]
		public Course[] Course { get; set; }


		/// <summary>
		/// Nested inside Exercises, so other code names it Exercises.Exercise, as Course does.
		/// </summary>
		public class Exercise
		{
			[XmlElement("EXERCISE_ID")]
			public string ID { get; set; }

			[XmlElement("EXERCISE_NAME")]
			public string Name { get; set; }

			[XmlElement("EXERCISE_DESCRIPTION")]
			public string Description { get; set; }

			[XmlElement("EXERCISE_TYPE")]
			public string Type { get; set; }

			[XmlElement("EXERCISE_CALIFICATION")]
			public string Calification { get; set; }

			public override string ToString()
			{
				return string.Format("[Exercise: ID={0}, Name={1}, Description={2}, Type={3}, Calification={4}", ID, Name, Description, Type, Calification);
			}

		}

		/// <summary>
		/// True only when State is exactly the string "0", compared ordinally and case-sensitively;
		/// State must be set first or Equals throws NullReferenceException.
		/// </summary>
		public bool IsTeachingPlan()
		{
			return State.Equals("0");
		}

		public override string ToString()
		{
			return string.Format("[Exercises: State={0}, Course={1}]", State, Course);
		}
	}

	public class Course
	{

		[XmlElement("COURSE_ID")]
		public string ID { get; set; }

		[XmlElement("COURSE_NAME")]
		public string Name { get; set; }

		[XmlElement("COURSE_DESCRIPTION")]
		public string Description { get; set; }

		[XmlArray("EXERCISES"), XmlArrayItem("EXERCISE")]
		public Exercises.Exercise[] Exercise { get; set; }

		public override string ToString()
		{
			return string.Format("[Exercise: ID={0}, Name={1}, Description={2}, Exercise={3}]", ID, Name, Description, Exercise);
		}
	}
}
