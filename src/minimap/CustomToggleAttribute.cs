using UnityEngine;

/// <summary>
/// Draws a bool field in the inspector as a toggle with its own label.
/// </summary>
public class CustomToggleAttribute : PropertyAttribute
{
    public readonly string label;

    public CustomToggleAttribute(string _label)
    {
        label = _label;
    }
}
