namespace MojoSharp.Validation
{
    /// <summary>
    /// Editor manager of one kind of exercise item (T), keyed by K, working on the exercise it was
    /// initialised with.
    /// </summary>
    public interface ITrainingManagerEditorItemsManager<T, K>
    {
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
