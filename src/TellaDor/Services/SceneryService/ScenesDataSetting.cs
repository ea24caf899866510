/*
 * Asset mapping each TScenery value to a ScenesDataModifier. Keys compare by scenery only, so Add
 * and Remove build a throwaway key to find an entry. GetSetting parses a scenery name into a key
 * and delegates the type lookup to that key's modifier.
 */
using System;
using Assets.tellador.CommonTools.Utils;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable,CreateAssetMenu(fileName = "ScenesDataSetting.asset", menuName = "ScenesData Setting", order = 2000)]
    public class ScenesDataSetting : ScriptableObject
    {
        [SerializeField]
        private SerializeDictionaryScenesData _setting = new SerializeDictionaryScenesData();

       [Serializable]
       public class SerializeDictionaryScenesData : SerializeDictionary<ScenesDataKey, ScenesDataModifier>
       {
           /// <summary>
           /// Supplies the comparer so a newly built key finds an existing entry with the same
           /// scenery.
           /// </summary>
           public SerializeDictionaryScenesData() : base(new ScenesDataKey.EqualityComparer())
           {
               
           }
       }

        public ScenesDataSetting()
        {
            // Casts each index 0 to count-1 to the enum, e.g. three names give keys for values 0,
            // 1 and 2.
            for (var i = 0; i < Enum.GetNames(typeof(SceneryParams.TScenery)).Length; i++)
            {
                var device = (SceneryParams.TScenery) i;
                Add(device);
            }
        }

        public SerializeDictionary<ScenesDataKey, ScenesDataModifier> Setting => _setting;

        public void Add(SceneryParams.TScenery scenery)
        {
            var key = new ScenesDataKey(scenery);
            if (!Setting.ContainsKey(key))
            {
                Setting.Add(key, new ScenesDataModifier());
            }
        }

        public void Remove(SceneryParams.TScenery scenery)
        {
            var key = new ScenesDataKey(scenery);
            if (Setting.ContainsKey(key))
            {
                Setting.Remove(key);
            }
        }
        
        public T GetSetting<T>(string scenery) where T : ScriptableObject
        {
            // Enum.Parse is case-sensitive and throws for a name that is not a member;
            // SceneryService passes only names it validated or DEFAULT.
            var key = new ScenesDataKey((SceneryParams.TScenery) Enum.Parse(typeof(SceneryParams.TScenery), scenery)) ;
            if (Setting.TryGetValue(key,out var value))
            {
                return value.GetScenerySetting<T>();
            }
            return default(T);
        }
    }
}
