/*
 * A serializable dictionary key that names a post-processing preset by time of day, with a nested
 * comparer that decides key identity. Only the daytime takes part in equality and hashing, so a
 * new key for a daytime finds the entry stored under an older key for that daytime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [Serializable]
    public class PostProcessingKey
    {
        [SerializeField]
        private string _id;

        [SerializeField]
        private EnvironmentParams.TDaytime _daytime;

        [SerializeField]
        private bool _isExpanded;

        /// <summary>
        /// Leaves _daytime at the enum's zero value and derives _id from it, so the id and the
        /// daytime agree from the start.
        /// </summary>
        public PostProcessingKey()
        {
            _id = _daytime.ToString();
        }

        public PostProcessingKey(EnvironmentParams.TDaytime daytime)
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
        /// Sets both fields together so that Id always reads as the text form of Daytime.
        /// </summary>
        public void ChangeKey(EnvironmentParams.TDaytime value)
        {
            _id = value.ToString();
            _daytime = value;
        }

        public class EqualityComparer : IEqualityComparer<PostProcessingKey>
        {
            public bool Equals(PostProcessingKey x, PostProcessingKey y)
            {
                if (x == y)
                {
                    return true;
                }

                // Reference-equal keys, including two nulls, already matched above; otherwise keys
                // match on Daytime alone, and Id and IsExpanded are ignored.
                return x.Daytime == y.Daytime;
            }

            public int GetHashCode(PostProcessingKey obj)
            {
                // The hash is the daytime's integer value, which agrees with Equals.
                return (int)obj.Daytime;
            }
        }
    }
}
