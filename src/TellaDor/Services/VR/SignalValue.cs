/*
 * Serializable pairing of an input action id, chosen in the inspector from RewiredActions, with
 * the graphic value it maps to.
 */
using System;
using Rewired;
using UnityEngine;

namespace TellaDor.Services.VR
{
    [Serializable]
    public class SignalValue
    {
        public SignalValue(int inputValue, float graphicValue)
        {
            signal = inputValue;
            this.graphicValue = graphicValue;
        }

        [ActionIdProperty(typeof(RewiredActions))]
        public int signal = 11;
        
        [SerializeField]
        public float graphicValue;
    }
}
