/*
 * Pairs one ModifierEnvironment asset with a default degree value as a plain serializable record.
 * Both fields can be edited in the Inspector and reassigned through their properties.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class EnvironmentModifier
    {
        [SerializeField]
        private ModifierEnvironment _modifierEnvironment;
        [SerializeField]
        private int _defaultDegrees;

        public ModifierEnvironment ModifierEnvironment { get => _modifierEnvironment; set => _modifierEnvironment = value; }
        public int DefaultDegrees { get => _defaultDegrees; set => _defaultDegrees = value; }
    }
}
