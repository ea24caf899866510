/*
 * Serializable dictionary key wrapping a TScenery value, together with its string Id and an editor
 * expansion flag. Its EqualityComparer treats two keys as equal when their Scenery values match,
 * ignoring Id and IsExpanded, and hashes by the enum's integer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class ScenesDataKey
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private SceneryParams.TScenery _scenery;
        [SerializeField]
        private bool _isExpanded;

        public ScenesDataKey()
        {
            ChangeKey(SceneryParams.TScenery.DEFAULT);
        }
        public ScenesDataKey(SceneryParams.TScenery scenery)
        {
            ChangeKey(scenery);
        }
        
        /// <summary>
        /// Keeps Id in step with the scenery; Id is the enum member's name.
        /// </summary>
        public void ChangeKey(SceneryParams.TScenery scenery)
        {
            _id = $"{scenery}";
            _scenery = scenery;
        }

        public SceneryParams.TScenery Scenery => _scenery;

        public string Id => _id;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => _isExpanded = value;
        }

        public class EqualityComparer : IEqualityComparer<ScenesDataKey>
        {
            public bool Equals(ScenesDataKey x, ScenesDataKey y)
            {
                // ReferenceEquals also makes two null keys equal.
                return ReferenceEquals(x,y) || x.Scenery == y.Scenery;
            }

            public int GetHashCode(ScenesDataKey obj)
            {
                return (int)obj.Scenery;
            }
        }
    }
}
