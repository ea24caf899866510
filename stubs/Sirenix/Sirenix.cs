// Stand-in for Odin Inspector/Serializer (Sirenix): inspector attributes that mark only, and a serialization hook that keeps nothing.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All)] public sealed class LabelWidthAttribute : Attribute { public float Width; public LabelWidthAttribute(float width) { Width = width; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ShowOdinSerializedPropertiesInInspectorAttribute : Attribute { }
}

namespace Sirenix.OdinInspector.Editor
{
    public static class OdinEditorMarker { }
}

namespace Sirenix.Serialization
{
    [Serializable]
    public struct SerializationData
    {
        public string SerializedFormat;
        public byte[] SerializedBytes;
    }

    public interface ISupportsPrefabSerialization
    {
        SerializationData SerializationData { get; set; }
    }

    public static class UnitySerializationUtility
    {
        public static void SerializeUnityObject(object unityObject, ref SerializationData data) { }
        /// <summary>
        /// Empty here, so data is left unchanged; Odin's method writes the object's fields into
        /// data.
        /// </summary>
        public static void DeserializeUnityObject(object unityObject, ref SerializationData data) { }
    }
}
