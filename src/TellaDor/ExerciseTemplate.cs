/*
 * An exercise configuration used as a template, adding only the IExerciseTemplate interface to its
 * base.
 */
namespace TellaDor {
	using System;

	[Serializable]
	public class ExerciseTemplate : BaseExerciseConfiguration, IExerciseTemplate {
		public ExerciseTemplate ():base() {
		}

		public ExerciseTemplate (string id, string title, string description):base(id, title, description) {
			
		}
	}	
}
