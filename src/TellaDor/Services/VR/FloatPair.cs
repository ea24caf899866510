/*
 * Serializable pairs that link an input value to a graphic value. ValuePair holds the two fields,
 * and the subclasses fix their types as float to float and float to Vector3, which the axis
 * descriptors use for their top and bottom values.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [Serializable]
    public class ValuePair<T, K>
    {
        public ValuePair(T inputValue, K graphicValue)
        {
            this.inputValue = inputValue;
            this.graphicValue = graphicValue;
        }

        [SerializeField] 
        public T inputValue;
        
        [SerializeField]
        public K graphicValue;
    }

    [Serializable]
    public class FloatPair : ValuePair<float, float>
    {
        public FloatPair(float inputValue, float graphicValue) : base(inputValue, graphicValue)
        {
        }
    }

    [Serializable]
    public class FloatVector3Pair : ValuePair<float, Vector3>
    {
        public FloatVector3Pair(float inputValue, Vector3 graphicValue) : base(inputValue, graphicValue)
        {
        }
    }
}
