/*
 * Declares a command contract that can be executed, undone and cleared.
 */
namespace TMCommand
{
    public interface ITMCommand
    {
        void Execute();

        void Undo();

        void Clear();
    }
}
