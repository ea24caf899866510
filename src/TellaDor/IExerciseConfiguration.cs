/*
 * Extends the base exercise configuration with a settable template and template id string.
 */
namespace TellaDor
{
	public interface IExerciseConfiguration : IBaseExerciseConfiguration
	{
		IExerciseTemplate ExerciseTemplate { get; set; }
		string ExerciseTemplateId { get; set; }

	}
}
