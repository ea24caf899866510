/*
 * An editor-creatable asset holding the post-processing configuration. It has a shared profile
 * prefab, a per-daytime table of PostProcessingModifier entries, and a mode that tells
 * PostProcessingManager which of the two to use. The constructor seeds the table so that each
 * daytime has an entry. The nested dictionary type fixes the key comparer, so lookups match on
 * daytime.
 */
using System;
using UnityEngine;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [Serializable]
    [CreateAssetMenu(fileName = "PostProcessingSetting.asset", menuName = "ScenerySetting/PostProcessing Setting", order = 2000)]
    public class PostProcessingSetting : ScenerySetting
    {
        [SerializeField]
        private GameObject _commonPostProcessingProfile;

        [SerializeField]
        SerializeDictionaryPostProcessing _setting = new SerializeDictionaryPostProcessing();

        /// <summary>
        /// Defaults to DAYTIME; COMMON makes the manager instantiate only the shared profile.
        /// </summary>
        [SerializeField]
        public PostProcessingType PostProcessingBy = PostProcessingType.DAYTIME;

        public enum PostProcessingType
        {
            COMMON, DAYTIME
        }

        public PostProcessingSetting()
        {
            // Casts each index from 0 to n-1 to the enum, where n is the number of enum names; for
            // three names, keys for 0, 1 and 2 are checked. ContainsKey uses the daytime comparer,
            // so existing entries keep their values and no duplicate is added.
            for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
            {
                PostProcessingKey initializeKey = new PostProcessingKey((EnvironmentParams.TDaytime)i);
                if (!Setting.ContainsKey(initializeKey))
                {
                    Setting.Add(initializeKey, new PostProcessingModifier());
                }
            }
        }

        public SerializeDictionary<PostProcessingKey, PostProcessingModifier> Setting
        {
            get
            {
                return _setting;
            }
        }

        public GameObject CommonPostProcessingProfile
        {
            get
            {
                return _commonPostProcessingProfile;
            }

            set
            {
                _commonPostProcessingProfile = value;
            }
        }

        [Serializable]
        public class SerializeDictionaryPostProcessing : SerializeDictionary<PostProcessingKey, PostProcessingModifier>
        {
            /// <summary>
            /// Passing the comparer here is what lets a newly built PostProcessingKey with the same
            /// daytime find an existing entry.
            /// </summary>
            public SerializeDictionaryPostProcessing() : base(new PostProcessingKey.EqualityComparer())
            {
            }
        }
    }
}
