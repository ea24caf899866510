/*
 * Bitwise flag helpers for enums that unbox both values to int, so enums with another underlying
 * type throw InvalidCastException.
 */
using System;

public static class EnumFlagsUtils
{
    public static Enum SetFlag(this Enum type, Enum value)
    {
        // E.g. 0101 | 0011 gives 0111; with the same values UnsetFlag gives 0100, ToggleFlag 0110
        // and HasFlag false.
        return (Enum)Enum.ToObject(type.GetType(), (int)(object)type | (int)(object)value);
    }

    public static Enum UnsetFlag(Enum type, Enum value)
    {
        return (Enum)Enum.ToObject(type.GetType(), (int)(object)type & ~(int)(object)value);
    }

    public static bool HasFlag(Enum type, Enum value)
    {
        return ((int)(object)type & (int)(object)value) == (int)(object)value;
    }

    public static Enum ToggleFlag(Enum type, Enum value)
    {
        return (Enum)Enum.ToObject(type.GetType(), (int)(object)type ^ (int)(object)value);
    }
}
