/*
 * Inspector attribute carrying a message, a message type and a space value for a property drawer
 * to display.
 */
using UnityEngine;

public class HelpBoxUtility : PropertyAttribute
{
    public enum MessageType
    {
        None,
        Info,
        Warning,
        Error
    }
    /// <summary>
    /// Stays 45 unless the three-argument constructor sets it.
    /// </summary>
    public int space = 45;
    public MessageType type;
    public string message = string.Empty;

    public HelpBoxUtility(string m)
    {
        message = m;
        type = MessageType.None;
    }
    public HelpBoxUtility(string m, MessageType t)
    {
        message = m;
        type = t;
    }
    public HelpBoxUtility(string m, MessageType t, int space)
    {
        message = m;
        type = t;
        this.space = space;
    }
}
