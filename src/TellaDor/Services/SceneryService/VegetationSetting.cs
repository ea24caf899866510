/*
 * Scenery asset for vegetation. It maps each vegetation type to a persistent storage package,
 * holds density and distance values for simulation and VR views, including low-visibility
 * distances, and keeps a float per intensity level in a serialized dictionary. That dictionary
 * uses VegetationKey with a comparer that matches on intensity alone. The constructor seeds one
 * zero entry per intensity, so every level has a key. UpdateSetting refreshes the display names of
 * the package entries.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    [CreateAssetMenu(
       fileName = "VegetationSetting.asset",
       menuName = "ScenerySetting/Vegetation Setting",
       order = 2000)]
    public class VegetationSetting : ScenerySetting
    {
        #region Serialized Variables

        [Serializable]
        public class VegetationPackageSetting
        {
            /// <summary>
            /// Display copy of VegetationType, brought in step only when UpdateName or
            /// UpdateSetting runs.
            /// </summary>
            [ReadOnly] public string Name;
            public EnvironmentParams.TVegetation
                VegetationType;

            public PersistentVegetationStoragePackage
                PersistentVegetation;

            public void UpdateName()
            {
                Name = VegetationType.ToString();
            }
        }

        /// <summary>
        /// Entries may repeat a vegetation type. The lookup below returns the first match.
        /// </summary>
        [SerializeField] private List<VegetationPackageSetting>
            _vegetationPackageSettings = new List<VegetationPackageSetting>();

        [Serializable]
        public struct VegetationDensity
        {
            public float plantDensity;
            public float treeDensity;
            public float grassDensity;
        }

        public VegetationDensity simulationDensity;
        public VegetationDensity vrDensity;

        public float extraDistanceForFullBeamLights;

        [Serializable]
        public struct VegetationDistance
        {
            public float billboardDistance;
            public float treeDistance;
            public float vegetationDistance;
        }

        public VegetationDistance simulationDistance;
        public VegetationDistance vrDistance;
        public VegetationDistance simulationLowVisibilityDistance;
        public VegetationDistance vrLowVisibilityDistance;

        #endregion
        
        #region Class Methods
        
        /// <summary>
        /// Linear scan returning the first entry whose type matches. It returns null when none
        /// matches or the list is empty.
        /// </summary>
        public PersistentVegetationStoragePackage GetPersistentVegetationStoragePackage(
           EnvironmentParams.TVegetation vegetationType)
        {
            foreach (VegetationPackageSetting packageSetting in _vegetationPackageSettings)
            {
                if (packageSetting.VegetationType == vegetationType)
                {
                    return packageSetting.PersistentVegetation;
                }
            }

            return null;
        }
        
        #endregion

        #region Serialized Dictionary Variables

        /// <summary>
        /// Hidden from the inspector and read through Setting.
        /// </summary>
        [SerializeField, HideInInspector]
        private SerializeDictionary _setting = new SerializeDictionary();

        [Serializable]
        public class SerializeDictionary :
           SerializeDictionary<VegetationKey, float>
        {
            /// <summary>
            /// Passes the intensity-only comparer to the base dictionary, so keys built separately
            /// still find the same entry.
            /// </summary>
            public
               SerializeDictionary() : base(
                  new VegetationKey.EqualityComparer()) { }
        }

        [Serializable]
        public class VegetationKey
        {
            [SerializeField] private string _id;

            [SerializeField] private EnvironmentParams.TIntensity _intensity;
            [SerializeField] private bool _isExpanded;

            /// <summary>
            /// Leaves _intensity at the enum's default value of zero and sets _id to that member's
            /// name.
            /// </summary>
            public VegetationKey()
            {
                _id = _intensity.ToString();
            }

            public VegetationKey(EnvironmentParams.TIntensity daytime)
            {
                ChangeKey(daytime);
            }

            public string Id { get { return _id; } }

            public EnvironmentParams.TIntensity Intensity
            {
                get { return _intensity; }
                set { _intensity = value; }
            }

            public bool IsExpanded
            {
                get { return _isExpanded; }
                set { _isExpanded = value; }
            }

            /// <summary>
            /// Two keys are equal when their intensities match, and Id and IsExpanded are ignored.
            /// The hash is the intensity's integer value, consistent with that equality.
            /// </summary>
            public class EqualityComparer :
               IEqualityComparer<VegetationKey>
            {
                // Define custom equality for the type
                public bool Equals(VegetationKey x, VegetationKey y)
                {
                    return ReferenceEquals(x, y) ||
                       x.Intensity == y.Intensity;
                }

                public int GetHashCode(VegetationKey obj)
                {
                    return (int)obj.Intensity;
                }
            }

            /// <summary>
            /// Updates id and intensity together, so Id names the current intensity. The Intensity
            /// setter alone does not update Id.
            /// </summary>
            public void ChangeKey(EnvironmentParams.TIntensity value)
            {
                _id = value.ToString();
                _intensity = value;
            }
        }

        #endregion

        #region Serialized Dictionary Methods

        /// <summary>
        /// Adds one key with value 0 per intensity, casting each index 0..n-1 to the enum, so it
        /// relies on the enum's values running consecutively from 0. With three names, it adds keys
        /// 0, 1 and 2. Keys already present keep their value.
        /// </summary>
        public VegetationSetting()
        {
            for (var i = 0; i < Enum.GetNames
                      (typeof(EnvironmentParams.TIntensity)).Length;
                 i++)
            {
                VegetationKey key = new
                   VegetationKey((EnvironmentParams.TIntensity)i);
                if (!Setting.ContainsKey(key))
                {
                    Setting.Add(key, 0);
                }
            }
        }

        public SerializeDictionary<VegetationKey, float>
           Setting { get { return _setting; } }

        #endregion

        #region Unity Methods

        /// <summary>
        /// Refreshes every package entry's Name from its VegetationType.
        /// </summary>
        public void UpdateSetting()
        {
            foreach (var setting in _vegetationPackageSettings)
            {
                setting.UpdateName();
            }
        }

        #endregion
    }
}
