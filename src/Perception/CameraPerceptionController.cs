/*
 * Wraps a serialized ceiling sensor. Init starts the sensor on this GameObject and puts it in the
 * list that Update ticks every frame, while the properties and the event forward straight to the
 * sensor.
 */
using Perception.Sensor;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Perception
{
    public class CameraPerceptionController : BasePerceptionController, ICameraPerceptionController
    {
        [SerializeField] 
        private CeilingSensor ceilingSensor;

        private List<SensorBase> sensors = new List<SensorBase>();

        /// <summary>
        /// Must run before sensors can tick; until then Update iterates an empty list.
        /// </summary>
        public void Init()
        {
            ceilingSensor.Init(gameObject, new Vector3(0, 0, 0));
            sensors.Add(ceilingSensor);
        }

        /// <summary>
        /// Handlers attach to the sensor's own event, not to this component.
        /// </summary>
        public event Action<bool> OnCeilingChanged
        {
            add
            {
                this.ceilingSensor.onCeilingChanged += value;
            }
            remove
            {
                this.ceilingSensor.onCeilingChanged -= value;
            }
        }

        private void Update()
        {
            foreach (var sensor in sensors)
            {
                sensor.Update();
            }
        }

        public bool IsRoofed => this.ceilingSensor.IsIn;

        public bool IsCeilingSensorEnabled
        {
            get { return ceilingSensor.enabled; }
            set { ceilingSensor.enabled = value; }
        }
    }
}
