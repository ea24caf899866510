/*
 * Checks an untyped argument array against expected types: Unpack fetches one positional argument
 * and type-checks it, and Validate first rejects surplus arguments, then runs Unpack over every
 * expected position.
 */
using System;

namespace Stateless
{
    internal static class ParameterConversion
    {
        public static object Unpack(object[] args, Type argType, int index)
        {
            Enforce.ArgumentNotNull(args, nameof(args));

            if (args.Length <= index)
            {
                throw new ArgumentException(string.Format(ParameterConversionResources.ArgOfTypeRequiredInPosition, argType, index));
            }
            object arg = args[index];

            // A null argument passes for any type, while a non-null one must be assignable to
            // argType, so a string passes where object is expected but not where int is.
            return arg != null && !argType.IsAssignableFrom(arg.GetType())
                    ? throw new ArgumentException(string.Format(ParameterConversionResources.WrongArgType, index, arg.GetType(), argType))
                    : arg;
        }

        public static TArg Unpack<TArg>(object[] args, int index)
        {
            return (TArg)Unpack(args, typeof(TArg), index);
        }

        public static void Validate(object[] args, Type[] expected)
        {
            // Too few arguments are not caught here; Unpack's length check throws for the first
            // missing position.
            if (args.Length > expected.Length)
            {
                throw new ArgumentException(string.Format(ParameterConversionResources.TooManyParameters, expected.Length, args.Length));
            }

            for (int i = 0; i < expected.Length; i++)
            {
                Unpack(args, expected[i], i);
            }
        }
    }
}
