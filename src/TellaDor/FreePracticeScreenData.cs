/*
 * Holds a title, an exercise configuration, and Exercises and FreeExercise objects as settable
 * properties. The constructors that take a configuration reject null by throwing
 * NullReferenceException, and the single-argument form supplies the title free_practice_title.
 */
namespace TellaDor {
	using System;
	using System.Xml.Serialization;
	using UnityEngine;

	public class FreePracticeScreenData : ScriptableObject {
		[XmlAttribute ("title")]
		public string Title {
			get;
			set;
		}

		public IExerciseConfiguration ExerciseConfiguration {
			get;
			set;
		}

		public Exercises Exercises {
			get;
			set;
		}

		public FreeExercise FreeExercise {
			get;
			set;
		}

		public FreePracticeScreenData () {
		}

		public FreePracticeScreenData (IExerciseConfiguration exerciseConfiguration) : 
			this ("free_practice_title", exerciseConfiguration) {

		}

		public FreePracticeScreenData (string title, IExerciseConfiguration exerciseConfiguration) {
			this.Title = title;
			if (exerciseConfiguration != null) {
				this.ExerciseConfiguration = exerciseConfiguration;	
			} else {
				throw new NullReferenceException ("Initializing Teaching Plan Screen Data with null parameters");
			}

		}

	}

}
