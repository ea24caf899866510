
/*
 * Declares the exercise data event that INetworkMessageService inherits.
 */
namespace TellaDor.Services
{
	public interface IExerciseDataEvent
	{
		event ExerciseDataReceived OnExerciseDataReceived;
	}
}
