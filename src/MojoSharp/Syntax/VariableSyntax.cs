using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// An operation on a named variable: declaration, global declaration, read or write.
    /// </summary>
    public abstract class VariableSyntax : Syntax
    {
        public string VariableName { get; private set; }

        protected VariableSyntax(string variableName)
        {
            VariableName = variableName;
        }

        protected List<object> Operation(VariableOperationId operation)
        {
            return new List<object> { InstructionId.Variable, operation, VariableName };
        }
    }
}
