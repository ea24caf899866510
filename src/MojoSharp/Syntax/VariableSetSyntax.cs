using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "name = value": the value is computed first, then stored.
    /// </summary>
    public class VariableSetSyntax : VariableSyntax
    {
        private readonly Syntax value;

        public VariableSetSyntax(string variableName, Syntax value) : base(variableName)
        {
            this.value = value;
        }

        public override List<object> Compile()
        {
            // The value's code comes first, so the value is on the stack when Set pops it.
            List<object> code = value.Compile();
            code.AddRange(Operation(VariableOperationId.Set));
            return code;
        }
    }
}
