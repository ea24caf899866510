/*
 * Popup data for exercise parameters. Title and message come from the exercise template when both
 * the configuration and its template are present, and from the values set on the object otherwise.
 */
using System.Collections.Generic;

namespace TellaDor.HUD
{
	public class ExerciseParamsPopupData : PopUpData
	{
		public Dictionary<string, string> Params;

		public IExerciseConfiguration ExerciseConfiguration;

		private string _title;

		private string _message;

		public override string title
		{
			get
			{
				// The template's text takes priority, so a title assigned through the setter is
				// only seen while there is no configuration or no template.
				if (ObjectUtil.IsNotNull(ExerciseConfiguration) && ObjectUtil.IsNotNull(ExerciseConfiguration.ExerciseTemplate))
				{
					return ExerciseConfiguration.ExerciseTemplate.Title;
				}
				return _title;
			}
			set
			{
				// Always stores the value, even while the template's title is the one being shown.
				_title = value;
			}
		}

		public override string message
		{
			get
			{
				if (ObjectUtil.IsNotNull(ExerciseConfiguration) && ObjectUtil.IsNotNull(ExerciseConfiguration.ExerciseTemplate))
				{
					return ExerciseConfiguration.ExerciseTemplate.Description;
				}
				return _message;
			}
			set
			{
				_message = value;
			}
		}
	}
}
