/*
 * Base class for a parameter that stores its value as a string under an integer id. Subclasses
 * supply the storage behind value, and GetValue and SetValue convert through Convert.ChangeType.
 */
using System;
using UnityEngine;

namespace TellaDor
{
    [Serializable]
    public abstract class BasicParameterValue
    {
        public int id;

        public abstract string value { get; set; }

        public BasicParameterValue(int id, string value)
        {
            this.id = id;
            this.value = value;
        }

        public T GetValue<T>()
        {
            // A null or empty value is converted as "0", so GetValue<int>() returns 0 instead of
            // failing.
            if (string.IsNullOrEmpty(value))
            {
                return (T)Convert.ChangeType("0", Type.GetTypeCode(typeof(T)));
            }
            return (T)Convert.ChangeType(value, Type.GetTypeCode(typeof(T)));
        }

        public void SetValue(object value)
        {
            this.value = (string)Convert.ChangeType(value, Type.GetTypeCode(typeof(string)));
        }
    }
}
