using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// A Transform getter chosen in the inspector: an object and the name of a method, property or
    /// field of it that gives a Transform. With no member name, the object's own transform is used.
    /// </summary>
    [Serializable]
    public class GetTransform
    {
        public Object target;
        public string memberName;

        public Transform Invoke()
        {
            if (target == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(memberName))
            {
                if (target is Transform transform) return transform;
                if (target is Component component) return component.transform;
                if (target is GameObject gameObject) return gameObject.transform;
                return null;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = target.GetType();
            MethodInfo method = type.GetMethod(memberName, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                return method.Invoke(target, null) as Transform;
            }
            PropertyInfo property = type.GetProperty(memberName, flags);
            if (property != null)
            {
                return property.GetValue(target) as Transform;
            }
            FieldInfo field = type.GetField(memberName, flags);
            return field != null ? field.GetValue(target) as Transform : null;
        }
    }
}
