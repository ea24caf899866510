using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
    public readonly string title;

    /// <summary>
    /// Without a title, title is an empty string rather than null.
    /// </summary>
    public SeparatorAttribute()
    {
        title = "";
    }

    public SeparatorAttribute(string _title)
    {
        title = _title;
    }
}
