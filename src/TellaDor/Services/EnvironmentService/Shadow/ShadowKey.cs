/*
 * A serializable dictionary key that names a shadow preset by time of day, built the same way as
 * the post-processing key. Only the daytime counts for equality and hashing, so lookups with a
 * newly built key reach entries stored earlier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    [Serializable]
    public class ShadowKey
    {
        [SerializeField]
        private string _id;

        [SerializeField]
        private EnvironmentParams.TDaytime _daytime;

        [SerializeField]
        private bool _isExpanded;

        /// <summary>
        /// _daytime is still the enum's zero value here, so _id starts as that value's text.
        /// </summary>
        public ShadowKey()
        {
            _id = _daytime.ToString();
        }

        public ShadowKey(EnvironmentParams.TDaytime daytime)
        {
            ChangeKey(daytime);
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public EnvironmentParams.TDaytime Daytime
        {
            get
            {
                return _daytime;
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

        /// <summary>
        /// Updates the id and the daytime together so that they never disagree.
        /// </summary>
        public void ChangeKey(EnvironmentParams.TDaytime value)
        {
            _id = value.ToString();
            _daytime = value;
        }

        public class EqualityComparer : IEqualityComparer<ShadowKey>
        {
            public bool Equals(ShadowKey x, ShadowKey y)
            {
                if (x == y)
                {
                    return true;
                }

                // Reference-equal keys matched above; otherwise only Daytime is compared, and Id
                // and IsExpanded are ignored.
                return x.Daytime == y.Daytime;
            }

            public int GetHashCode(ShadowKey obj)
            {
                // The integer value of the daytime, in agreement with Equals.
                return (int)obj.Daytime;
            }
        }
    }
}
