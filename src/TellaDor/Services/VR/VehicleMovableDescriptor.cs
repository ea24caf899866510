/*
 * Base descriptor for a vehicle control: the transform to move, the input action id and a help
 * name. Subclasses override Handler to choose the component class that is built.
 */
using System;
using Rewired;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableDescriptor : MonoBehaviour
    {
        public virtual Type Handler => typeof(VehicleMovableComponent);

        public string HelpName = "";
        public Transform TransformToMove; 
        [ActionIdProperty(typeof(RewiredActions))]
        public int Signal = 11;
    }
}
