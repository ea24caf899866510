using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers over enum types: list every value, or read a value from its name.
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// Every declared value of the enum, in declaration order.
    /// </summary>
    public static IEnumerable<T> GetValues<T>() where T : struct, Enum
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// The value named by the string. The match is case-sensitive and an unknown name throws,
    /// as Enum.Parse does.
    /// </summary>
    public static T ParseValue<T>(string value) where T : struct, Enum
    {
        return (T)Enum.Parse(typeof(T), value);
    }
}
