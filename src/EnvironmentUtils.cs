/*
 * Classifies environment modifier objects by their concrete type and reads their configuration id,
 * falling back to a given name when the modifier is missing.
 */
using UnityEngine;
using TellaDor.Services.EnvironmentService;


public static class EnvironmentUtils
    {
        public enum ModifierType
    {
        Fog,
        Oil,
        Aquaplaning,
        Icy,
        Rainy,
        Hail,
        DegradatedAsphalt,
        IcyAdherent,

        Invalid
    }

    public static ModifierType GetModifierType(this IModifierEnvironment preset)
    {
        // The checks run in this order and the first match wins; a null preset or any other type
        // falls through to Invalid.
        if (preset is FogModifier)
        {
            return ModifierType.Fog;
        }

        if (preset is AquaplaningModifier)
        {
            return ModifierType.Aquaplaning;
        }

        if (preset is OilModifier)
        {
            return ModifierType.Oil;
        }

        if (preset is IcyModifier)
        {
            return ModifierType.Icy;
        }

        if (preset is RainyModifier)
        {
            return ModifierType.Rainy;
        }

        if (preset is HailModifier)
        {
            return ModifierType.Hail;
        }

        if (preset is DegradedAsphaltModifier)
        {
            return ModifierType.DegradatedAsphalt;
        }

        if (preset is IcyAdherentModifier)
        {
            return ModifierType.IcyAdherent;
        }

        return ModifierType.Invalid;
    }

    public static string ModifierPresetToNotModifierString(this IModifierEnvironment preset)
    {
        // Returns an empty string for every preset.
        return string.Empty;
    }

    public static string ExtractConfigurationId(this IModifierEnvironment modifier, string defaultName)
    {
        // When ObjectUtil.IsNotNull rejects the modifier, defaultName is returned instead of
        // ConfigurationId.
        if (!ObjectUtil.IsNotNull(modifier))
        {
            return defaultName;
        }

        return modifier.ConfigurationId;
    }
}
