using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// A number, a quoted string or a boolean, pushed as it is.
    /// </summary>
    public class LiteralSyntax : Syntax
    {
        public object Value { get; private set; }

        public LiteralSyntax(object value)
        {
            Value = value;
        }

        public override List<object> Compile()
        {
            return new List<object> { InstructionId.Literal, Value };
        }
    }
}
