using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "global name": a variable kept in the exercise context, shared by every script.
    /// </summary>
    public class GlobalVariableDeclarationSyntax : VariableSyntax
    {
        public GlobalVariableDeclarationSyntax(string variableName) : base(variableName)
        {
        }

        public override List<object> Compile()
        {
            return Operation(VariableOperationId.GlobalDeclaration);
        }
    }
}
