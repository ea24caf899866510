/*
 * Abstract plain-class base for sensors: owners must call Update and FinalizeInScene themselves,
 * and subclasses check enabled on their own.
 */
using UnityEngine;

namespace Perception.Sensor
{
    public abstract class SensorBase
    {
        public bool enabled = true;

        public abstract void Update();

        public abstract void FinalizeInScene();

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }
    }
}
