/*
 * Declares a ScriptableObject setting base whose virtual Write receives a settings dictionary
 * keyed by type. It also declares a writer class that exposes the same hook with the setting
 * passed in; both base bodies are empty.
 */
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TellaDor.Services.ProductService
{
    [Serializable]
    public class ConfigurableSetting : ScriptableObject
    {
        public virtual void Write(ref Dictionary<Type, ConfigurableSetting> configurationInfo)
        {
        }
    }
    public class ConfigurableSettingWriter
    {
        public virtual void Write(ConfigurableSetting setting, ref Dictionary<Type, ConfigurableSetting> configurationInfo)
        {
           
        }
    }

}
