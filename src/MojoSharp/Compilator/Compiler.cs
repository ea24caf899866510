/*
 * Turns a script, given as text or already parsed, into ByteCode by concatenating each parsed
 * element's compiled instructions.
 */
using MojoSharp.Parseator;
using System.Collections.Generic;

namespace MojoSharp.Compilator
{
    public class Compiler
    {
        public ByteCode Compile(string script)
        {
            Parser parser = new Parser();
            return Compile(parser.Parse(script));
        }

        public ByteCode Compile(Parseator.Script script)
        {
            List<object> code = new List<object>();

            for (int i = 0; i < script.Count; i++)
            {
                // Each element adds zero or more instructions, kept in script order.
                code.AddRange(script.GetElement(i).Compile());
            }

            return new ByteCode(code);
        }
    }
}
