/*
 * Exercise identity: its id, title and description, plus its game object FSM name.
 */
namespace TellaDor
{
    public interface IExercise
    {
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        string ExerciseGameObjectFsmName { get; }
    }
}
