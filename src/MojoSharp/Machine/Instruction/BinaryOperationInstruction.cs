using MojoSharp.Common;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Pops the right operand, then the left, and pushes the result. Equal compares numbers by value
    /// and anything else as text.
    /// </summary>
    public class BinaryOperationInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.BinaryOperation;

        public BinaryOperationInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
        }

        /// <summary>
        /// The operands are read as strings. The right one was pushed last, so it is popped first;
        /// for "7 - 2", left is 7 and right is 2, giving 5.
        /// </summary>
        public override void Execute()
        {
            BinaryOperationId operation = (BinaryOperationId)VM.NextItem();
            string right = Stack.PopString();
            string left = Stack.PopString();

            switch (operation)
            {
                case BinaryOperationId.Equal:
                    // Both texts are compared as numbers when both parse, so "1" equals "1.0".
                    // Otherwise they are compared as exact text. TryParse here uses the current
                    // culture.
                    Stack.Push(float.TryParse(left, out float l) && float.TryParse(right, out float r) ? l == r : left == right);
                    break;
                case BinaryOperationId.Greater:
                    // The ordering and arithmetic cases use float.Parse, which throws when an
                    // operand is not a number.
                    Stack.Push(float.Parse(left) > float.Parse(right));
                    break;
                case BinaryOperationId.GreaterEquals:
                    Stack.Push(float.Parse(left) >= float.Parse(right));
                    break;
                case BinaryOperationId.Less:
                    Stack.Push(float.Parse(left) < float.Parse(right));
                    break;
                case BinaryOperationId.LessEquals:
                    Stack.Push(float.Parse(left) <= float.Parse(right));
                    break;
                case BinaryOperationId.Addition:
                    Stack.Push(float.Parse(left) + float.Parse(right));
                    break;
                case BinaryOperationId.Substraction:
                    Stack.Push(float.Parse(left) - float.Parse(right));
                    break;
                case BinaryOperationId.Multiplication:
                    Stack.Push(float.Parse(left) * float.Parse(right));
                    break;
                case BinaryOperationId.Division:
                    // This is float division, so dividing by zero gives infinity or NaN rather
                    // than throwing.
                    Stack.Push(float.Parse(left) / float.Parse(right));
                    break;
                case BinaryOperationId.And:
                    // Both operands were already evaluated and pushed, so neither side is skipped.
                    // bool.Parse accepts "true" or "True".
                    Stack.Push(bool.Parse(left) && bool.Parse(right));
                    break;
                case BinaryOperationId.Or:
                    Stack.Push(bool.Parse(left) || bool.Parse(right));
                    // An operation not listed here pops both operands and pushes nothing.
                    break;
            }
        }
    }
}
