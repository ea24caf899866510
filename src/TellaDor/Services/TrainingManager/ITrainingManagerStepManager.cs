/*
 * Declares a lookup of a training step by its type, limited to base step types.
 */
namespace TellaDor.Services.TrainingManager
{
    public interface ITrainingManagerStepManager
    {
        T GetStep<T>() where T : BaseTrainingManagerStep;
    }
}
