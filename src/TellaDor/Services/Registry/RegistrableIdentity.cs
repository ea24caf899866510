/*
 * A component that gives an object a string identity and a list of registry types it belongs to.
 * Equality goes by the GUID string. Adding a type removes duplicates from the list, and HasAll
 * reports whether every registry type except None is present. Because of ExecuteInEditMode, Awake
 * also runs in the editor and records the component's hash code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Registry
{
    /// <summary>
    /// Unique ID for registrable objects. It is used for the identification of registrables.
    /// </summary>
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class RegistrableIdentity : MonoBehaviour, IEquatable<RegistrableIdentity>
    {
        #region Public_Properties

        public string RegistrableID
        {
            get { return GUID; }
        }

        #endregion Public_Properties

        #region Public_Methods

        public bool Equals(RegistrableIdentity other)
        {
            // A null argument is unequal; two separate components with the same GUID compare
            // equal.
            if (other == null) return false;

            return this.RegistrableID == other.RegistrableID;
        }

        public bool IsRegistredOnType(RegistryType type)
        {
            return Types.Contains(type);
        }

        public void AddRegistryType(RegistryType type, bool checkNet = true)
        {
            // The type is appended first and duplicates are removed afterwards, so adding a type
            // already present leaves one copy.
            Types.Add(type);
            RemoveRepeated();
        }

        public void RemoveRegistryType(RegistryType type)
        {
            // List.Remove drops only the first match, which is enough for a list kept by
            // AddRegistryType.
            Types.Remove(type);
        }

        #endregion Public_Methods

        #region Private_Methods

        private void Awake()
        {
            // Rewritten on every Awake, so the serialized value is refreshed each time the
            // component loads.
            InstanceID = this.GetHashCode();
        }

        private void RemoveRepeated()
        {
            foreach (RegistryType value in Enum.GetValues(typeof(RegistryType)))
            {
                //Si hemos añadido más de 1 tipo del mismo, eliminar todos, y añadir solo 1
                if (Types.Count((v) => { return v == value; }) > 1)
                {
                    // Removing every copy and appending one moves that type to the end: [A, B, A]
                    // becomes [B, A].
                    Types.RemoveAll((v) => { return v == value; });
                    Types.Add(value);
                }
            }
        }

        public bool HasAll()
        {
            // None is excluded, so the method returns true exactly when each other value from
            // EnumUtils.GetValues appears in Types at least once. Extra copies make no difference.
            var types = EnumUtils.GetValues<RegistryType>().ToList();
            types.Remove(RegistryType.None);

            foreach (var t in types)
            {
                bool inUse = false;
                foreach (var ti in Types)
                {
                    if (ti == t)
                    {
                        inUse = true;
                    }
                }

                if (inUse == false)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Private_Methods

        #region Public_Variables

        [SerializeField]
        public string GUID;

        /// <summary>
        /// Order carries no meaning for the checks here, and RemoveRepeated may reorder the list.
        /// </summary>
        [SerializeField]
        public List<RegistryType> Types = new List<RegistryType>();

        [SerializeField]
        public int InstanceID;

        #endregion Public_Variables
    }
}
