namespace TellaDor
{
	using TellaDor.Configuration;
	using TrainingManager;

	/// <summary>
	/// An exercise as its template file defines it: identity, texts, scenery, its parameters and,
	/// for training manager exercises, the exercise built in the editor.
	/// </summary>
	public interface IExerciseTemplate
	{
		string Id { get; }
		string Title { get; }
		string Description { get; }
		string Scenery { get; }
		Param[] Parameters { get; }
		TmExercise TrainingManagerExercise { get; }
	}
}
