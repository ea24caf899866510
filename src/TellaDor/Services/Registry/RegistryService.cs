/*
 * Keeps three lists of game objects, for network, replay and training manager use, driven by the
 * registry types on each object's RegistrableIdentity component. Adding puts an object into each
 * list its identity is flagged for and skips duplicates. Removing takes it out of one list, clears
 * that flag, and destroys the component once no flags are left. At global initialization every
 * object in the network list is registered with the network service as spawnable, and then the
 * service reports ready.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using System.Linq;

namespace TellaDor.Services.Registry
{
    public class RegistryService : MonoBehaviour, IRegistryService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        [Inject]
        private INetworkService netService;

        /// <summary>
        /// Serialized, so entries assigned in the editor are already present when
        /// GlobalInitialization passes them to the network service.
        /// </summary>
        [SerializeField]
        public List<GameObject> NetworkRegistry = new List<GameObject>();

        [SerializeField]
        public List<GameObject> ReplayRegistry = new List<GameObject>();

        [SerializeField]
        public List<GameObject> TrainingManagerRegistry = new List<GameObject>();

        public void GlobalInitialization()
        {
            ApplyToNet();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public bool Add(GameObject identity)
        {
            if (identity == null) { return false; }
            return Add(identity.GetComponent<RegistrableIdentity>());
        }

        /// <summary>
        /// Adds the flag to the identity, creating the component if it is absent, before
        /// registering. The object then lands in that list and in any list its existing flags
        /// select.
        /// </summary>
        public bool Add(GameObject identity, RegistryType type)
        {
            var registrableId = identity.GetOrAddComponent<RegistrableIdentity>();
            registrableId.AddRegistryType(type);
            return Add(registrableId);
        }

        /// <summary>
        /// Each list is checked independently, so an identity flagged for several types joins
        /// several lists. The result is true when at least one list newly received the object, and
        /// false when the object was already in every flagged list.
        /// </summary>
        public bool Add(RegistrableIdentity identity)
        {
            if (identity.IsNull()) { return false; }
            bool registerStatus = false;
            
            if (identity.IsRegistredOnType(RegistryType.Network))
            {
                registerStatus |= Register(NetworkRegistry, identity.gameObject);
            }
            
            if (identity.IsRegistredOnType(RegistryType.Replay))
            {
                registerStatus |= Register(ReplayRegistry, identity.gameObject);
            }
            if (identity.IsRegistredOnType(RegistryType.TrainingManager))
            {
                registerStatus |= Register(TrainingManagerRegistry, identity.gameObject);
            }
            return registerStatus;
        }

        private bool Register(List<GameObject> listToAdd, GameObject goToAdd)
        {
            if (listToAdd.Contains(goToAdd))
            {
                return false;
            }

            listToAdd.Add(goToAdd);
            return true;
        }

        public void Remove(GameObject value, RegistryType type)
        {
            Remove(value.GetComponent<RegistrableIdentity>(),type);
        }

        /// <summary>
        /// Only the list matching type is touched, but the flag is cleared either way. When that
        /// was the last flag, DestroyImmediate removes the component with asset destruction
        /// allowed, so an identity on a prefab asset is destroyed as well.
        /// </summary>
        public void Remove(RegistrableIdentity value, RegistryType type)
        {
            if (type == RegistryType.Network)
            {
                NetworkRegistry.Remove(value.gameObject);                
            }

            if (type == RegistryType.Replay)
            {
                ReplayRegistry.Remove(value.gameObject);
            }

            if (type == RegistryType.TrainingManager)
            {
                TrainingManagerRegistry.Remove(value.gameObject);
            }
            value.RemoveRegistryType(type);
            if (value.Types.Count == 0)
            {
                DestroyImmediate(value, true);
            }
        }


        /// <summary>
        /// Returns the first matching object in the list for the given type. It returns null when
        /// nothing matches or the type is none of the three.
        /// </summary>
        public GameObject GetGameObjectByGUID(string guid , RegistryType type)
        {
            if (type == RegistryType.Network)
            {
                return GetGameObjectByGUIDFromList(NetworkRegistry, guid);
            }

            if (type == RegistryType.Replay)
            {
                return GetGameObjectByGUIDFromList(ReplayRegistry, guid);
            }

            if (type == RegistryType.TrainingManager)
            {
                return GetGameObjectByGUIDFromList(TrainingManagerRegistry, guid);
            }
            return null; 
        }

        private GameObject GetGameObjectByGUIDFromList(List<GameObject> list, string guid)
        {
            // GUIDs compare as strings with ordinal equality. Each listed object must carry a
            // RegistrableIdentity component for the lookup to work.
            return list.FirstOrDefault(go => { return go.GetComponent<RegistrableIdentity>().GUID == guid; });
        }

        /// <summary>
        /// Empties the lists without touching the objects or their identity flags.
        /// </summary>
        public void ClearRegister()
        {
            NetworkRegistry.Clear();
            ReplayRegistry.Clear();
            TrainingManagerRegistry.Clear();
        }

        public void CleanNulls()
        {
            CollectionUtils.RemoveAllNulls(NetworkRegistry);
            CollectionUtils.RemoveAllNulls(ReplayRegistry);
            CollectionUtils.RemoveAllNulls(TrainingManagerRegistry);
        }

        /// <summary>
        /// The result of each add is discarded, so duplicates and rejected items are skipped
        /// without notice.
        /// </summary>
        public void AddRange(List<RegistrableIdentity> listToRegister)
        {
            foreach (var item in listToRegister)
            {
                Add(item);
            }
        }

        public void ApplyToNet()
        {
            foreach (var item in NetworkRegistry)
            {
                netService.RegisterSpawnableObject(item);
            }
        }

        /// <summary>
        /// Loads the RegistryService prefab from Resources and returns its component. That
        /// component belongs to the prefab asset, not to any instance in the scene.
        /// </summary>
        public static RegistryService GetRegistry()
        {
            return Resources.Load<GameObject>("RegistryService").GetComponent<RegistryService>();
        }
    }
}
