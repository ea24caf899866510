/*
 * Registry of game objects grouped by registry type. Objects are added one at a time or by list
 * and removed by type, looked up by GUID string and type, cleared, pruned of null entries, and
 * applied to the network.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IRegistryService : IGlobalService, IService
    {
        /// <summary>
        /// The Add overloads return a bool, but AddRange returns nothing, so a list caller gets no
        /// per-item result.
        /// </summary>
        bool Add(GameObject identity);
        bool Add(GameObject identity, Registry.RegistryType type);
        bool Add(Registry.RegistrableIdentity identity);
        void AddRange(List<Registry.RegistrableIdentity> listToRegister);
        
        void Remove(GameObject value, Registry.RegistryType type);
        void Remove(Registry.RegistrableIdentity value, Registry.RegistryType type);
        GameObject GetGameObjectByGUID(string guid, Registry.RegistryType type);
        void ClearRegister();
        void CleanNulls();
        void ApplyToNet();
    }
}
