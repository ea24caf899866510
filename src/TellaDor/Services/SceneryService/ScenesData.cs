/*
 * Obsolete table of settings indexed by scenery and localization names. The two name lists act as
 * axes, and Data holds one ScenesLocalizedData entry per (scenery, localization) pair. Adding a
 * name creates entries for every name on the other axis, and removing a name deletes all entries
 * carrying it. Both GetSetting overloads take the first matching pair and ask it for a setting by
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable,Obsolete]
    public class ScenesData : ScriptableObject
    {
        [SerializeField]
        private List<ScenesLocalizedData> _data;
        [SerializeField]
        private List<string> _scenariesList;
        [SerializeField]
        private List<string> _localizationsList;

        public List<string> ScenariesList
        {
            get { return _scenariesList; }
        }

        public List<string> LocalizationsList
        {
            get { return _localizationsList; }
        }

        private string _default = "DEFAULT";

        /// <summary>
        /// Seeds both lists with DEFAULT and creates the single (DEFAULT, DEFAULT) entry that the
        /// parameterless GetSetting reads.
        /// </summary>
        public ScenesData()
        {
            _scenariesList = new List<string>();
            _localizationsList = new List<string>();

            _data = new List<ScenesLocalizedData>();

            ScenariesList.Add(_default);
            LocalizationsList.Add(_default);

            Data.Add(new ScenesLocalizedData(_default, _default));
        }

        public List<ScenesLocalizedData> Data
        {
            get { return _data; }
        }

        public bool ScenaryContains(string scenary)
        {
            return _scenariesList.Contains(scenary);
        }

        public bool LocalizationContains(string localization)
        {
            return _localizationsList.Contains(localization);
        }

        /// <summary>
        /// Example: with localizations DEFAULT and A, adding scene B appends (B, DEFAULT) and (B,
        /// A); adding an existing scene does nothing.
        /// </summary>
        public void AddScene(string scene)
        {
            if (ScenariesList.Contains(scene))
                return;

            ScenariesList.Add(scene);

            foreach (var loc in LocalizationsList)
            {
                Data.Add(new ScenesLocalizedData(scene, loc));
            }

            SetDirtyAsset();
        }

        public void AddLocalization(string loc)
        {
            if (LocalizationsList.Contains(loc))
                return;

            LocalizationsList.Add(loc);

            foreach (var scene in ScenariesList)
            {
                Data.Add(new ScenesLocalizedData(scene, loc));
            }

            SetDirtyAsset();
        }

        public void RemoveScene(string scene)
        {
            if (!ScenariesList.Contains(scene))
                return;

            ScenariesList.Remove(scene);
            // Walks backwards so removing an entry does not shift the unvisited ones and skip a
            // match.
            for (int i = (Data.Count - 1); i >= 0; i--)
            {
                if (Data[i].scenary == scene)
                {
                    // List.Remove uses the overridden Equals, matching both names; since each pair
                    // occurs once, that is this entry.
                    Data.Remove(Data[i]);
                }
            }

            SetDirtyAsset();
        }

        public void RemoveLocalization(string localization)
        {
            if (!LocalizationsList.Contains(localization))
                return;

            LocalizationsList.Remove(localization);
            for (int i = (Data.Count - 1); i >= 0; i--)
            {
                if (Data[i].localization == localization)
                {
                    Data.Remove(Data[i]);
                }
            }

            SetDirtyAsset();
        }

        private void SetDirtyAsset()
        {
        }

        public T GetSetting<T>() where T : ScriptableObject
        {
            // First throws InvalidOperationException when no (DEFAULT, DEFAULT) entry exists.
            return Data.First(i => i.scenary == _default && i.localization == _default).GetSetting<T>();
        }

        public T GetSetting<T>(string scenary, string localization) where T : ScriptableObject
        {
            // Names must match exactly, case included; an absent pair throws as above.
            return Data.First(i => i.scenary == scenary && i.localization == localization).GetSetting<T>();
        }
    }
}
