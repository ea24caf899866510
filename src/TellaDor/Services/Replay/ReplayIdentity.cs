using TellaDor.Services.Registry;
using System;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// This class stands for making an object 'replayable'.
    /// You need to attach it to any object that should appear in the replay
    /// </summary>
    [Obsolete]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class ReplayIdentity : MonoBehaviour, IEquatable<ReplayIdentity>
    {
        [SerializeField]
        private string m_GUID;          // The GUID for replays

        /// <summary>
        /// Set from GetHashCode in Awake, so it identifies this instance only for the current run.
        /// </summary>
        private int _intanceID;


        public int InstanceID { get { return _intanceID; } set { _intanceID = value; } }
        public string ReplayID { get { return m_GUID; } }

        #region Interface implementation

        public bool cleanOnReplay;
        public bool CleanOnReplay
        {
            set { cleanOnReplay = value; }
            get { return cleanOnReplay;  }
        }

        /// <summary>
        /// Identities are equal when their serialized GUIDs match, not by object reference.
        /// </summary>
        public bool Equals(ReplayIdentity other)
        {
            if(other == null)
            {
                return false;
            }
            return ReplayID == other.ReplayID;
        }

        private void Awake()
        {
            InstanceID = this.GetHashCode();
        }

        #endregion
    }
}
