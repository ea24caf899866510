/*
 * A project asset that maps every localization to its LocalizationDataModifier. Entries live in a
 * serializable dictionary whose comparer matches keys by localization alone, so each method can
 * build a fresh key from the enum value and still find the stored entry. GetSetting and
 * GetDataModifier return null for a localization with no entry.
 */
namespace TellaDor.Services
{
    using Assets.tellador.CommonTools.Utils;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "LocalizationDataSetting.asset", menuName = "LocalizationSetting/LocalizationData Setting", order = 2000)]
    public class LocalizationDataSetting : ScriptableObject
    {
        [SerializeField]
        private SerializeDictionaryScenesData _setting = new SerializeDictionaryScenesData();

        [System.Serializable]
        public class SerializeDictionaryScenesData : SerializeDictionary<LocalizationDataKey, LocalizationDataModifier>
        {
            public SerializeDictionaryScenesData() : base(new LocalizationDataKey.EqualityComparer())
            {
            }
        }

        public LocalizationDataSetting()
        {
            // Seeds one entry per enum name by casting 0 up to the name count minus one. This
            // matches the enum's values because they run from 0 without gaps, from DEFAULT = 0
            // through NZ = 8.
            for (int i = 0; i < System.Enum.GetNames(typeof(LocalizationParams.TLocalization)).Length; i++)
            {
                var localization = (LocalizationParams.TLocalization)i;
                Add(localization);
            }
        }

        public SerializeDictionary<LocalizationDataKey, LocalizationDataModifier> Setting
        {
            get
            {
                return _setting;
            }
        }

        /// <summary>
        /// Adding a localization that already has an entry keeps the existing modifier.
        /// </summary>
        public void Add(LocalizationParams.TLocalization localization)
        {
            var key = new LocalizationDataKey(localization);
            if (!Setting.ContainsKey(key))
            {
                Setting.Add(key, new LocalizationDataModifier());
            }
        }

        /// <summary>
        /// Removing a localization with no entry does nothing.
        /// </summary>
        public void Remove(LocalizationParams.TLocalization localization)
        {
            var key = new LocalizationDataKey(localization);
            if (Setting.ContainsKey(key))
            {
                Setting.Remove(key);
            }
        }

        /// <summary>
        /// Returns null when the localization has no entry or its modifier holds no asset of type
        /// T.
        /// </summary>
        public T GetSetting<T>(LocalizationParams.TLocalization localization) where T : ScriptableObject
        {
            var key = new LocalizationDataKey(localization);
            if (!Setting.TryGetValue(key, out LocalizationDataModifier dataProduct))
            {
                return null;
            }

            return dataProduct.GetSetting<T>();
        }

        /// <summary>
        /// Returns the stored modifier itself, so changes made to it affect this asset's entry.
        /// </summary>
        public LocalizationDataModifier GetDataModifier(LocalizationParams.TLocalization product)
        {
            var key = new LocalizationDataKey(product);
            if (!Setting.TryGetValue(key, out LocalizationDataModifier dataProduct))
            {
                return null;
            }

            return dataProduct;
        }
    }
}
