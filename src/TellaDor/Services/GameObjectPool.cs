using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Free instances kept by name. Get hands out a free instance of the name (activated) and
    /// remembers its name; Release deactivates it and makes it free again under that name. Add
    /// leaves the object as it is. Destroy destroys every instance the pool knows.
    /// </summary>
    public class GameObjectPool
    {
        private readonly Dictionary<string, List<GameObject>> available = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<GameObject, string> inUse = new Dictionary<GameObject, string>();

        public static GameObjectPool Create()
        {
            return new GameObjectPool();
        }

        public bool IsAnyAvaliable(string name)
        {
            List<GameObject> free;
            return available.TryGetValue(name, out free) && free.Count > 0;
        }

        public void Add(string name, GameObject obj)
        {
            List<GameObject> free;
            if (!available.TryGetValue(name, out free))
            {
                free = new List<GameObject>();
                available.Add(name, free);
            }
            free.Add(obj);
        }

        /// <summary>
        /// Returns null when no instance of the name is free.
        /// </summary>
        public GameObject Get(string name)
        {
            if (!IsAnyAvaliable(name))
            {
                return null;
            }
            List<GameObject> free = available[name];
            GameObject obj = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            inUse[obj] = name;
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// An object the pool did not hand out is ignored.
        /// </summary>
        public void Release(GameObject obj)
        {
            string name;
            if (obj == null || !inUse.TryGetValue(obj, out name))
            {
                return;
            }
            inUse.Remove(obj);
            obj.SetActive(false);
            Add(name, obj);
        }

        public void Destroy()
        {
            foreach (List<GameObject> free in available.Values)
            {
                foreach (GameObject obj in free)
                {
                    if (obj != null)
                    {
                        Object.Destroy(obj);
                    }
                }
            }
            foreach (GameObject obj in inUse.Keys)
            {
                if (obj != null)
                {
                    Object.Destroy(obj);
                }
            }
            available.Clear();
            inUse.Clear();
        }
    }
}
