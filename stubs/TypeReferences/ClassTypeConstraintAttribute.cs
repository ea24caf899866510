// Stand-in for Rotorz ClassTypeReference's constraint attribute base: filters the types a picker offers (abstract ones only when allowed).
using System;
using UnityEngine;

namespace TypeReferences
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public abstract class ClassTypeConstraintAttribute : PropertyAttribute
    {
        public bool AllowAbstract { get; set; }
        public virtual bool IsConstraintSatisfied(Type type) => AllowAbstract || !type.IsAbstract;
    }
}
