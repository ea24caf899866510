using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// "var name" or "var name = value": a variable of this script, optionally set at once.
    /// </summary>
    public class VariableDeclarationSyntax : VariableSyntax
    {
        private readonly Syntax value;

        public VariableDeclarationSyntax(string variableName, Syntax value) : base(variableName)
        {
            this.value = value;
        }

        public override List<object> Compile()
        {
            List<object> code = Operation(VariableOperationId.Declaration);
            if (value != null)
            {
                code.AddRange(new VariableSetSyntax(VariableName, value).Compile());
            }

            return code;
        }
    }
}
