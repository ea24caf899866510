/*
 * Holds the shared machine pieces that each script class receives through its constructor, plus a
 * frame-length helper that subclasses use to pause the script thread.
 */
using MojoSharp.Utils;

namespace MojoSharp.Machine
{
    /// <summary>
    ///     The base class for all MojoCS classes that should be available in MojoClassesSet
    /// </summary>
    public abstract class Class
    {
        protected VirtualMachine VM;
        protected Stack Stack;
        protected Context.Context Context;
        protected MainThreadHelper MainThread;
        
        /// <summary>
        /// MainThread's DeltaTime value in seconds is scaled to whole milliseconds with truncation,
        /// so 0.0166 becomes 16.
        /// </summary>
        protected int DeltaTime => (int)((float)MainThread.GetValue("DeltaTime") * 1000f);

        protected void WaitUntilNextFrame()
        {
            ThreadUtils.Sleep(DeltaTime);
        }

        protected Class(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
        {
            VM = vm;
            Stack = stack;
            Context = context;
            MainThread = mainThread;
        }
    }
}
