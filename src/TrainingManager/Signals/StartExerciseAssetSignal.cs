/*
 * An empty class whose type alone serves as the signal.
 */
namespace TrainingManager.Signals
{
    public class StartExerciseAssetSignal
    {

    }
}
