/*
 * Binary operator identifiers: five comparisons, four arithmetic operations and logical And and
 * Or.
 */
namespace MojoSharp.Common
{
    public enum BinaryOperationId
    {
        Equal,
        Greater,
        GreaterEquals,
        Less,
        LessEquals,
        Addition,
        Substraction,
        Multiplication,
        Division,

        And,
        Or
    }
}
