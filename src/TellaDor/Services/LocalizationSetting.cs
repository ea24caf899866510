namespace TellaDor.Services
{
    using UnityEngine;

    /// <summary>
    /// Base of the settings that depend on the country the simulator is localized for (driving
    /// side, vegetation, terrain textures); the localization service hands them out by type.
    /// </summary>
    [System.Serializable]
    public class LocalizationSetting : ScriptableObject
    {
    }
}
