/*
 * A serializable dictionary key that pairs a localization value with its text id and a stored
 * expanded flag. The nested comparer treats two keys as equal when their localization values
 * match, whatever their id or flag.
 */
namespace TellaDor.Services
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class LocalizationDataKey
    {
        [SerializeField] private string _id;
        [SerializeField] private LocalizationParams.TLocalization _localization;
        [SerializeField] private bool _isExpanded;

        /// <summary>
        /// Parameterless construction yields the DEFAULT key, with id "DEFAULT".
        /// </summary>
        public LocalizationDataKey()
        {
            ChangeKey(LocalizationParams.TLocalization.DEFAULT);
        }

        public LocalizationDataKey(LocalizationParams.TLocalization localization)
        {
            ChangeKey(localization);
        }

        /// <summary>
        /// Keeps the id in step with the value; the id is the enum name, so FR gives "FR".
        /// </summary>
        public void ChangeKey(LocalizationParams.TLocalization localization)
        {
            _id = $"{localization}";
            _localization = localization;
        }

        public LocalizationParams.TLocalization Localization
        {
            get
            {
                return _localization;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                _isExpanded = value;
            }
        }

        public class EqualityComparer : IEqualityComparer<LocalizationDataKey>
        {
            public bool Equals(LocalizationDataKey x, LocalizationDataKey y)
            {
                // Reference equality covers the same instance and two nulls; otherwise only the
                // localization values are compared.
                return x == y || x.Localization == y.Localization;
            }

            public int GetHashCode(LocalizationDataKey obj)
            {
                // Uses the enum's integer value, so FR hashes to 6, consistent with Equals
                // comparing only Localization.
                return (int)obj.Localization;
            }
        }
    }
}
