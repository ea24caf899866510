/*
 * Abstract ScriptableObject base for the environment modifiers. It stores the serialized modifier
 * type that subclass constructors assign and a preset id. Each subclass reports its own type
 * through ModifierType.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public abstract class ModifierEnvironment : ScriptableObject, IModifierEnvironment
    {
        [SerializeField]
        protected EnvironmentParams.TModifiers _modifierType;

        [SerializeField]
        [Tooltip("Id del preset")]
        protected string _configurationId;
        public abstract EnvironmentParams.TModifiers ModifierType { get; }

        public string ConfigurationId { get => _configurationId; set => _configurationId = value; }
    }
}
