// Stand-in for Zenject's ModestTree helpers: Assert and the Linq extensions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public class AssertException : Exception
    {
        public AssertException(string message) : base(message) { }
    }

    public static class Assert
    {
        static string Format(string message, object[] args) { return args == null || args.Length == 0 ? message : string.Format(message, args); }
        public static void That(bool condition, string message, params object[] args) { if (!condition) throw new AssertException("Assert hit! " + Format(message, args)); }
    }

    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable) { return !enumerable.Any(); }
    }
}
