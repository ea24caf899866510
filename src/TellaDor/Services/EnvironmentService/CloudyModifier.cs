/*
 * Represents the cloudy condition as a modifier with no settings of its own. Its constructor fixes
 * the type to CLOUDY, and ModifierType reports that type back.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class CloudyModifier : ModifierEnvironment
    {
        private CloudyModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.CLOUDY;
        }

        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }
    }
}
