namespace MojoSharp.Validation
{
    /// <summary>
    /// Editor manager of one kind of exercise item (T), keyed by K, working on the exercise given
    /// to Init.
    /// </summary>
    public interface ITrainingManagerEditorItemsManager<T, K>
    {
        void Init(TellaDor.ExerciseTemplate et);

        /// <summary>
        /// Stores the item in the exercise.
        /// </summary>
        void SetItem(T item);

        K AddOrModify(T item);

        T GetItem(K id);

        void DeleteItem(K id);

        /// <summary>
        /// True only when exactly one item of the exercise has the name.
        /// </summary>
        bool Unique(string name);
    }
}
