using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Adds the project's components by class name and fills their inspector fields by field name, as a Unity scene or
    /// prefab file refers to its scripts and their serialized values. A class that is not in the build is reported and
    /// skipped, so the scene still loads with the rest.
    /// </summary>
    public static class SceneBuilder
    {
        private static readonly Assembly Simulator = Assembly.Load("Assembly-CSharp");

        public static Type Find(string className)
        {
            Type type = Simulator.GetType(className) ?? typeof(GameObject).Assembly.GetType(className) ?? typeof(EnviroSky).Assembly.GetType(className);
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

        /// <summary>
        /// A prefab (built as an asset: its scripts run only in its instances) with the given components.
        /// </summary>
        public static GameObject Prefab(string name, params string[] classNames)
        {
            return Resources.BuildPrefab(() => Object(name, classNames));
        }

        public static void RegisterPrefab(string resourcePath, params string[] classNames)
        {
            string name = resourcePath.Substring(resourcePath.LastIndexOf('/') + 1);
            Resources.Register(resourcePath, () => Object(name, classNames));
        }

        public static T[] Components<T>(GameObject gameObject, params string[] classNames) where T : Component
        {
            return classNames.Select(c => Add(gameObject, c) as T).Where(c => c != null).ToArray();
        }

        /// <summary>
        /// Sets an inspector field (public or [SerializeField]) of a component added by name; a missing component is skipped.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            if (target == null)
            {
                return;
            }

            FieldInfo info = null;
            for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            info.SetValue(target, value is string && info.FieldType.IsEnum ? Enum.Parse(info.FieldType, (string)value) : value);
        }

        /// <summary>
        /// The component of a prefab made by Prefab, or null when its class is not in the build.
        /// </summary>
        public static Component Of(GameObject prefab, string className)
        {
            Type type = Find(className);
            return type == null ? null : prefab.GetComponent(type);
        }

        /// <summary>
        /// Sets an inspector value given by its path ("settings.lightController"), creating the serialized classes on
        /// the way, as the inspector shows them: a GameObject field gets a prefab with the given components, a component
        /// field the first of them on its prefab, a ScriptableObject field an asset of that class.
        /// </summary>
        public static void Fill(object target, string path, params string[] classNames)
        {
            string[] names = path.Split('.');
            for (int i = 0; target != null && i < names.Length; i++)
            {
                FieldInfo info = null;
                for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
                {
                    info = type.GetField(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }

                object value = info.GetValue(target);
                if (i == names.Length - 1)
                {
                    string name = classNames[0].Substring(classNames[0].LastIndexOf('.') + 1);
                    GameObject prefab = info.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(info.FieldType) ? Prefab(name, classNames) : null;
                    value = info.FieldType == typeof(GameObject) ? prefab : prefab != null ? Of(prefab, classNames[0]) : Asset(classNames[0]);
                }
                else if (value == null)
                {
                    value = Activator.CreateInstance(info.FieldType);
                }

                info.SetValue(target, value);
                target = value;
            }
        }

        /// <summary>
        /// A settings asset (ScriptableObject) of the project.
        /// </summary>
        public static ScriptableObject Asset(string className)
        {
            Type type = Find(className);
            return type == null ? null : ScriptableObject.CreateInstance(type);
        }
    }
}
