// Stand-in for the Stateless library's generated message resources that its ParameterConversion (kept in src) formats.
namespace Stateless
{
    internal static class ParameterConversionResources
    {
        internal static string ArgOfTypeRequiredInPosition => "An argument of type {0} is required in position {1}.";
        internal static string WrongArgType => "The argument in position {0} is of type {1} but must be of type {2}.";
        internal static string TooManyParameters => "Too many parameters have been supplied. Expecting {0} but got {1}.";
    }
}
