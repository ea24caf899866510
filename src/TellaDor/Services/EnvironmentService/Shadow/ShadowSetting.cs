/*
 * An asset holding per-daytime shadow presets plus the tunnel distance value used by
 * ShadowManager. The constructor seeds one ShadowValue for each daytime. The nested dictionary
 * type installs the daytime comparer, so lookups with newly built keys succeed.
 */
using System;
using UnityEngine;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    [Serializable]
    [CreateAssetMenu(fileName = "ShadowSetting.asset", menuName = "ScenerySetting/Shadow Setting", order = 2000)]
    public class ShadowSetting : ScenerySetting
    {
        /// <summary>
        /// ShadowManager adds this to a preset's shadow distance while tunnel mode is on.
        /// </summary>
        [SerializeField]
        private float _tunnelDistanceMultiplier;

        [SerializeField]
        SerializeDictionaryShadow _setting = new SerializeDictionaryShadow();

        public ShadowSetting()
        {
            // Adds entries only for daytimes not yet present, compared by daytime, so existing
            // presets keep their values.
            for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
            {
                ShadowKey initializeKey = new ShadowKey((EnvironmentParams.TDaytime)i);
                if (!Setting.ContainsKey(initializeKey))
                {
                    Setting.Add(initializeKey, new ShadowValue());
                }
            }
        }

        public SerializeDictionary<ShadowKey, ShadowValue> Setting
        {
            get
            {
                return _setting;
            }
        }

        public float TunnelDistanceMultiplier
        {
            get
            {
                return _tunnelDistanceMultiplier;
            }

            set
            {
                _tunnelDistanceMultiplier = value;
            }
        }

        [Serializable]
        public class SerializeDictionaryShadow : SerializeDictionary<ShadowKey, ShadowValue>
        {
            /// <summary>
            /// The comparer set here makes key lookups match on daytime rather than on object
            /// reference.
            /// </summary>
            public SerializeDictionaryShadow() : base(new ShadowKey.EqualityComparer())
            {
            }
        }
    }
}
