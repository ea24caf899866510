/*
 * Compiles a binary operation into postfix bytecode: the left operand's items, then the right's,
 * then the BinaryOperation opcode followed by the operation id as its operand.
 */
using System.Collections.Generic;
using MojoSharp.Common;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// Both operands are pushed, left first, so the operation pops the right one first.
    /// </summary>
    public class BinaryOperationSyntax : Syntax
    {
        private readonly BinaryOperationId operation;
        private readonly Syntax left;
        private readonly Syntax right;

        public BinaryOperationSyntax(BinaryOperationId operation, Syntax left, Syntax right)
        {
            this.operation = operation;
            this.left = left;
            this.right = right;
        }

        public override List<object> Compile()
        {
            // For literals 1 and 2 this gives Literal, 1, Literal, 2, BinaryOperation, then the
            // operation id.
            List<object> code = left.Compile();
            code.AddRange(right.Compile());
            code.Add(InstructionId.BinaryOperation);
            code.Add(operation);
            return code;
        }
    }
}
