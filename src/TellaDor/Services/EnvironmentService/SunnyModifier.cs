/*
 * Marks a modifier preset as SUNNY; the private constructor sets the type and no further settings
 * are declared.
 */
using System;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class SunnyModifier : ModifierEnvironment
    {
        SunnyModifier()
        {
            this._modifierType = EnvironmentParams.TModifiers.SUNNY;
        }

        public override EnvironmentParams.TModifiers ModifierType => _modifierType;
    }
}
