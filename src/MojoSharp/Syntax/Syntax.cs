using System.Collections.Generic;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// One element of a parsed script; Compile gives the bytecode items that run it, in order.
    /// </summary>
    public abstract class Syntax
    {
        public abstract List<object> Compile();
    }
}
