/*
 * Runtime type checks on boxed values: whether an object is a generic List, any built-in numeric
 * type, a bool, or the same runtime type as another.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MojoSharp.Utils
{
    public static class Utilities
    {
        public static bool IsList(this object o)
        {
            if (o == null) return false;
            // Only List<T> passes, since the generic definition must be List<>; arrays and other
            // IList types return false.
            return o is IList &&
                    o.GetType().IsGenericType &&
                    o.GetType().GetGenericTypeDefinition().IsAssignableFrom(typeof(List<>));
        }

        public static bool IsNumber(this object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        public static bool IsBoolean(this object value)
        {
            return value is Boolean;
        }

        public static bool SameType(this object a, object b)
        {
            // Throws NullReferenceException when a or b is null.
            return a.GetType() == b.GetType();
        }
    }
}
