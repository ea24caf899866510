/*
 * Holds a door's open flag, changeable only through its methods, plus a public position, in a form
 * Unity can serialize.
 */
using System;
using UnityEngine;
using DG.Tweening;
using VehiclePhysics;

namespace VehicleDynamics
{
    [Serializable]
    public class Door
    {
        public bool IsOpen { get; private set; }
        public Vector3 position;

        public Door(bool isOpen)
        {
            this.IsOpen = isOpen;
        }

        /// <summary>
        /// A door made without arguments starts closed.
        /// </summary>
        public Door() : this(false)
        {
        }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Sets the state directly; Open and Close are fixed forms of this.
        /// </summary>
        public void SetOpen(bool isOpen)
        {
            IsOpen = isOpen;
        }
    }
}
