using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "name.get": pushes the variable's value.
    /// </summary>
    public class VariableGetSyntax : VariableSyntax
    {
        public VariableGetSyntax(string variableName) : base(variableName)
        {
        }

        /// <summary>
        /// At run time the value comes from the script's variable if it is declared there, else
        /// from the context's.
        /// </summary>
        public override List<object> Compile()
        {
            return Operation(VariableOperationId.Get);
        }
    }
}
