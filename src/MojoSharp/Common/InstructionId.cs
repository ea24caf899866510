/*
 * Kinds of instruction: literal, variable, unary and binary operations, class method call, and If.
 */
namespace MojoSharp.Common
{
    public enum InstructionId
    {
        Literal,
        Variable,
        UnaryOperation,
        BinaryOperation,
        ClassMethod,
        If,
    }
}
