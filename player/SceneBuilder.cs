using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Adds the project's components by class name, as a Unity scene or prefab file refers to its scripts. A class that
    /// is not in the build is reported and skipped, so the scene still loads with the rest.
    /// </summary>
    public static class SceneBuilder
    {
        private static readonly System.Reflection.Assembly Simulator = System.Reflection.Assembly.Load("Assembly-CSharp");

        public static Type Find(string className)
        {
            Type type = Simulator.GetType(className);
            if (type == null)
            {
                Debug.LogWarning("player: " + className + " is not in the build; left out of the scene");
            }

            return type;
        }

        public static Component Add(GameObject gameObject, string className)
        {
            Type type = Find(className);
            return type == null ? null : gameObject.AddComponent(type);
        }

        public static GameObject Object(string name, params string[] classNames)
        {
            GameObject gameObject = new GameObject(name);
            foreach (string className in classNames)
            {
                Add(gameObject, className);
            }

            return gameObject;
        }

        public static T[] Components<T>(GameObject gameObject, params string[] classNames) where T : Component
        {
            return classNames.Select(c => Add(gameObject, c) as T).Where(c => c != null).ToArray();
        }
    }
}
