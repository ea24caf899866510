/*
 * Base exercise data: the id, title, description, exercise time as an int, a Param array, the
 * scenery name and the linked TrainingManager.TmExercise.
 */
using TellaDor.Configuration;

namespace TellaDor
{
    public interface IBaseExerciseConfiguration
    {
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        int ExerciseTime { get; set; }
        Param[] Parameters { get; set; }

        string Scenery { get; set; }
        TrainingManager.TmExercise TrainingManagerExercise { get; set; }
    }

}
