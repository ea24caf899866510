/*
 * Extends the base exercise configuration with a settable exercise template.
 */
namespace TellaDor
{
    public interface IExerciseConfiguration : IBaseExerciseConfiguration
    {
        IExerciseTemplate ExerciseTemplate { get; set; }
    }
}
