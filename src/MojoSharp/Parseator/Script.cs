/*
 * Wraps the parser's syntax elements for ordered, indexed reading by the compiler; the list is
 * kept by reference, not copied.
 */
using MojoSharp.Syntax;
using System.Collections.Generic;

namespace MojoSharp.Parseator
{
    public class Script
    {
        private readonly List<Syntax.Syntax> script;

        public Script(List<Syntax.Syntax> script)
        {
            this.script = script;
        }

        public int Count { get { return script.Count; } }


        public Syntax.Syntax GetElement(int index)
        {
            return script[index];
        }

    }
}
