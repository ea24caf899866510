// Stand-in for Rotorz ClassTypeReference (a serializable reference to a class type): keeps the type.
using System;

namespace TypeReferences
{
    [Serializable]
    public sealed class ClassTypeReference
    {
        public Type Type { get; set; }
        public ClassTypeReference() { }
        public ClassTypeReference(Type type) { Type = type; }
        public static implicit operator Type(ClassTypeReference reference) => reference?.Type;
        public static implicit operator ClassTypeReference(Type type) => new ClassTypeReference(type);
        public override string ToString() => Type == null ? "(None)" : Type.FullName;
    }
}
