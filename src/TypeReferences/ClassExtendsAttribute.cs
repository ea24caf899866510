using System;
using UnityEngine;

namespace TypeReferences
{
    /// <summary>
    /// Limits class TypeReference to show only types which extend the specified type.
    /// <para> 
    /// Example:
    ///     [ClassExtends(typeof(BaseClass))]
    ///     public ClassTypeReference _typeRef;
    /// </para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ClassExtendsAttribute : ClassTypeConstraintAttribute
    {
        public ClassExtendsAttribute() { }
        public ClassExtendsAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        /// <summary>The base type of selectable types in the UseClassTypeRef's popup window.</summary>
        public Type BaseType { get; private set; }

        public override bool IsConstraintSatisfied(Type type)
        {
            // BaseType itself is excluded, so only strict subclasses or implementers pass. A null
            // BaseType from the parameterless constructor throws here.
            return base.IsConstraintSatisfied(type) && BaseType.IsAssignableFrom(type) && type != BaseType;
        }
    }
}
