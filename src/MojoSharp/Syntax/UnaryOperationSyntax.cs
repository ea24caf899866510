using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    public class UnaryOperationSyntax : Syntax
    {
        private readonly UnaryOperationId operation;
        private readonly Syntax operand;

        public UnaryOperationSyntax(UnaryOperationId operation, Syntax operand)
        {
            this.operation = operation;
            this.operand = operand;
        }

        /// <summary>
        /// The operand's code comes first, so its value is on the stack when Not runs.
        /// </summary>
        public override List<object> Compile()
        {
            List<object> code = operand.Compile();
            code.Add(InstructionId.UnaryOperation);
            code.Add(operation);
            return code;
        }
    }
}
