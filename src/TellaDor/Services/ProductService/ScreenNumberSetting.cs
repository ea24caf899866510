/*
 * Screen count setting asset whose Write merges into a dictionary keyed by type, keeping the
 * smallest screen count seen. The accompanying writer subclass overrides Write with an empty body.
 */
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.ProductService
{
    [Serializable]
    [CreateAssetMenu(fileName = "ScreenNumberSetting.asset", menuName = "ProductData/Settings/ScreenNumberSetting", order = 3000)]
    public class ScreenNumberSetting : global::ConfigurableSetting
    {
        /// <summary>
        /// A newly created asset defaults to THREE.
        /// </summary>
        public ProductParams.TScreenNumber ScreenNumber = ProductParams.TScreenNumber.THREE;

        public override void Write(ref Dictionary<Type, global::ConfigurableSetting> configurationInfo)
        {
            // Looks up by runtime type, so a subclass instance is stored under its own type.
            if (configurationInfo.TryGetValue(this.GetType(), out global::ConfigurableSetting setting))
            {
                ScreenNumberSetting screenNumberSetting = (ScreenNumberSetting)setting;
                // Enum values compare numerically: a stored THREE meeting this TWO becomes TWO,
                // while a stored ONE stays ONE. The stored instance is changed in place rather
                // than replaced.
                if(screenNumberSetting.ScreenNumber > this.ScreenNumber)
                {
                    screenNumberSetting.ScreenNumber = this.ScreenNumber;
                }
            }
            else
            {
                // When no entry of this type exists, the base method stores this setting.
                base.Write(ref configurationInfo);
            }

        }
    }

    public class ScreenNumberSettingWriter : ConfigurableSettingWriter
    {
        public override void Write(ConfigurableSetting setting, ref Dictionary<Type, ConfigurableSetting> configurationInfo)
        {
        }
    }
}
