/*
 * Variable operations: global or local declaration, then setting and getting a value.
 */
namespace MojoSharp.Common
{
    public enum VariableOperationId
    {
        GlobalDeclaration,
        Declaration,
        Set,
        Get,
    }
}
