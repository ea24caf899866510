// Stand-in for Zenject's ModestTree helpers: Assert, Log and the Linq extensions.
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

        public static void That(bool condition) { if (!condition) throw new AssertException("Assert hit!"); }
        public static void That(bool condition, string message, params object[] args) { if (!condition) throw new AssertException("Assert hit! " + Format(message, args)); }
        public static void IsNull(object value) { That(value == null, "Unexpected non-null value"); }
        public static void IsNotNull(object value) { That(value != null, "Unexpected null value"); }
        public static void IsNotNull(object value, string message, params object[] args) { That(value != null, message, args); }
        public static void IsEqual(object expected, object actual) { That(Equals(expected, actual), "Expected '{0}' but found '{1}'", expected, actual); }
        public static void IsNotEqual(object left, object right) { That(!Equals(left, right), "Unexpected equal values '{0}'", left); }
        public static void IsEmpty<T>(IEnumerable<T> sequence) { That(!sequence.Any(), "Expected an empty collection"); }
        public static void IsType<T>(object value) { That(value is T, "Expected type '{0}'", typeof(T).Name); }
        public static void Throws(Action action)
        {
            try { action(); }
            catch (Exception) { return; }
            throw new AssertException("Expected an exception");
        }
        public static Exception CreateException(string message = "", params object[] args) { return new AssertException(Format(message, args)); }
    }

    public static class Log
    {
        public static void Debug(string message, params object[] args) { UnityEngine.Debug.Log(string.Format(message, args)); }
        public static void Info(string message, params object[] args) { UnityEngine.Debug.Log(string.Format(message, args)); }
        public static void Trace(string message, params object[] args) { }
        public static void Warn(string message, params object[] args) { UnityEngine.Debug.LogWarning(string.Format(message, args)); }
        public static void Error(string message, params object[] args) { UnityEngine.Debug.LogError(string.Format(message, args)); }
        public static void ErrorException(Exception e) { UnityEngine.Debug.LogException(e); }
    }

    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable) { return !enumerable.Any(); }
        public static bool IsLength<T>(this IEnumerable<T> enumerable, int amount) { return enumerable.Count() == amount; }
        public static bool ContainsItem<T>(this IEnumerable<T> list, T value) { return list.Contains(value); }
        public static bool HasAtLeast<T>(this IEnumerable<T> enumerable, int amount) { return enumerable.Take(amount).Count() == amount; }
        public static bool HasMoreThan<T>(this IEnumerable<T> enumerable, int amount) { return enumerable.HasAtLeast(amount + 1); }
        public static IEnumerable<T> Yield<T>(this T item) { yield return item; }
        public static T GetSingle<T>(this object[] objects, bool required) { return objects.OfType<T>().SingleOrDefault(); }
        public static string Fmt(this string s, params object[] args) { return string.Format(s, args); }
    }
}
