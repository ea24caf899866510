using System;
using UnityEngine;

namespace TypeReferences
{
    /// <summary>
    /// Limits class TypeReference to show only types which implement an interface.
    /// <para>
    /// Example:
    ///     [ClassImplements(typeof(IInterfaceType))]
    ///     public ClassTypeReference _typeRef;
    /// </para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ClassImplementsAttribute : ClassTypeConstraintAttribute
    {
        public ClassImplementsAttribute() { }
        public ClassImplementsAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        /// <summary>The interface of selectable types in the UseClassTypeRef's popup window.</summary>
        public Type InterfaceType { get; private set; }

        public override bool IsConstraintSatisfied(Type type)
        {
            // Only a direct match against the implemented interfaces counts; a null InterfaceType
            // matches nothing, so every type is rejected.
            if (base.IsConstraintSatisfied(type))
            {
                // GetInterfaces includes interfaces inherited through base types and other
                // interfaces.
                Type[] interfaces = type.GetInterfaces();
                foreach(var i in interfaces)
                {
                    if(i == InterfaceType)
                        return true;
                }
            }

            return false;
        }
    }
}
