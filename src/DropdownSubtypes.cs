/*
 * Inspector attributes that only store settings, a type plus options, for property drawers to
 * read; none of them holds any behaviour of its own.
 */
using System;
using UnityEngine;

public class AudioIdAttribute : PropertyAttribute
{
    /// <summary>
    /// The type is handed in by the caller and kept as given.
    /// </summary>
    public Type classWithConstants;

    public AudioIdAttribute(Type classWithConstants)
    {
        this.classWithConstants = classWithConstants;
    }
}

/// <summary>
/// Holds a single base type that only the constructor can set.
/// </summary>
public class ConstPopup : PropertyAttribute
{
    public Type BaseType { get; private set; }

    public ConstPopup(Type baseType)
    {
        BaseType = baseType;
    }
}

public class DataClassPopup : PropertyAttribute
{
    public Type BaseType { get; private set; }
    public string SerializedString { get; private set; }

    public DataClassPopup(Type baseType, string serializedString)
    {
        BaseType = baseType;
        SerializedString = serializedString;
    }
}

public class DropdownSubtypesOf : PropertyAttribute
{
    public Type BaseType { get; private set; }
    public bool IncludeInterfaces { get; private set; }
    public bool FullName { get; private set; }


    /// <summary>
    /// Both options default to false when only the base type is given.
    /// </summary>
    public DropdownSubtypesOf(Type baseType)
    {
        BaseType = baseType;
        IncludeInterfaces = false;
        FullName = false;
    }


    /// <summary>
    /// Sets the interface option, while FullName stays false.
    /// </summary>
    public DropdownSubtypesOf(Type baseType, bool includeInterfaces)
    {
        BaseType = baseType;
        IncludeInterfaces = includeInterfaces;
        FullName = false;
    }


    public DropdownSubtypesOf(Type baseType, bool includeInterfaces, bool fullName)
    {
        BaseType = baseType;
        IncludeInterfaces = includeInterfaces;
        FullName = fullName;
    }
}
