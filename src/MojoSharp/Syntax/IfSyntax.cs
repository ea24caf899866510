using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "if (condition) ... endif": the If instruction is followed by the length of the body, which it
    /// jumps over when the condition is false.
    /// </summary>
    public class IfSyntax : Syntax
    {
        private readonly Syntax condition;
        private readonly List<Syntax> body;

        public IfSyntax(Syntax condition, IEnumerable<Syntax> body)
        {
            this.condition = condition;
            this.body = new List<Syntax>(body);
        }

        public override List<object> Compile()
        {
            List<object> bodyCode = new List<object>();
            foreach (Syntax element in body)
            {
                bodyCode.AddRange(element.Compile());
            }

            List<object> code = condition.Compile();
            code.Add(InstructionId.If);
            code.Add(bodyCode.Count);
            code.AddRange(bodyCode);
            return code;
        }
    }
}
