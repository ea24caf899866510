using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Typed helpers over System.Enum.
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// Every value of the enum, in declaration order.
    /// </summary>
    public static IEnumerable<T> GetValues<T>() where T : struct, Enum
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// Parses a value name (or number) of the enum; throws ArgumentException when it is none.
    /// </summary>
    public static T ParseValue<T>(string value) where T : struct, Enum
    {
        return (T)Enum.Parse(typeof(T), value);
    }
}
