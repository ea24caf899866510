using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "Class.Method(a, b)": the arguments are pushed in order, then the method pops them and may
    /// push its result.
    /// </summary>
    public class ClassMethodSyntax : Syntax
    {
        private readonly string className;
        private readonly string methodName;
        private readonly List<Syntax> arguments;

        public ClassMethodSyntax(string className, string methodName, IEnumerable<Syntax> arguments)
        {
            this.className = className;
            this.methodName = methodName;
            this.arguments = new List<Syntax>(arguments);
        }

        public override List<object> Compile()
        {
            List<object> code = new List<object>();
            foreach (Syntax argument in arguments)
            {
                code.AddRange(argument.Compile());
            }

            code.Add(InstructionId.ClassMethod);
            code.Add(className);
            code.Add(methodName);
            return code;
        }
    }
}
