// Stand-in for Zenject's Unity utilities: which MonoBehaviours to inject under an object, cloning, new objects, scene roots.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    internal static class ZenUnity
    {
        // Objects already injected, so that a context's pass over its scene does not inject them twice.
        static readonly ConditionalWeakTable<object, object> Injected = new ConditionalWeakTable<object, object>();

        public static void MarkInjected(object obj) { Injected.AddOrUpdate(obj, null); }
        public static bool WasInjected(object obj) { object unused; return Injected.TryGetValue(obj, out unused); }

        // Children before parents; a nested GameObjectContext is injected itself (it then fills its own container) but not what is under it.
        public static List<MonoBehaviour> InjectableMonoBehaviours(GameObject root, bool rootIsContext = false)
        {
            var result = new List<MonoBehaviour>();
            Collect(root, rootIsContext, result);
            return result;
        }

        static void Collect(GameObject go, bool isOwnContext, List<MonoBehaviour> result)
        {
            if (go == null) return;
            var context = go.GetComponent<GameObjectContext>();
            if (context != null && !isOwnContext)
            {
                result.Add(context);
                return;
            }
            for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject, false, result);
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb != null && !(isOwnContext && mb is GameObjectContext)) result.Add(mb);
        }

        static GameObject _inactiveParent;

        // As Zenject does, a clone is made under an inactive parent so that it is injected before its Awake and OnEnable;
        // Release then moves it where it belongs, which wakes it up.
        public static GameObject CloneInactive(GameObject prefab)
        {
            if (_inactiveParent == null)
            {
                _inactiveParent = new GameObject("ZenjectPrefabParent");
                _inactiveParent.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(_inactiveParent);
            }
            return UnityEngine.Object.Instantiate(prefab, _inactiveParent.transform);
        }

        public static void Release(GameObject clone, Transform parent) { clone.transform.SetParent(parent, false); }

        public static GameObject NewGameObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static Component GetComponentInChildren(GameObject go, Type type) { return go.GetComponentInChildren(type, true); }

        public static GameObject[] SceneRootsOf(GameObject go) { return SceneManager.GetSceneOf(go).GetRootGameObjects(); }

        public static void LogException(Exception e) { Debug.LogException(e); }
    }
}
