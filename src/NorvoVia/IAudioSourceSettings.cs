/*
 * Lets a component expose its audio source settings for reading and replacement.
 */
using UnityEngine;

namespace NorvoVia
{
    public interface IAudioSourceSettings
    {
        AudioSourceSettings settings { get; set; }
    }
}
