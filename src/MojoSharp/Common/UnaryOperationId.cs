/*
 * Unary operator identifiers; logical Not is the only member.
 */
namespace MojoSharp.Common
{
    public enum UnaryOperationId
    {
        Not
    }
}
