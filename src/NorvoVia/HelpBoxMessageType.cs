/*
 * Message severities for a help box: None, Info, Warning or Error.
 */
using UnityEngine;

namespace NorvoVia
{
    public enum HelpBoxMessageType
    {
        None,
        Info,
        Warning,
        Error
    }
}
