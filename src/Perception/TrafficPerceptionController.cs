/*
 * Perception for a traffic entity built around one ceiling sensor. Init sets up the sensor and
 * adds it to the list, and the Unity callbacks OnEnable, OnDisable and Update forward to every
 * listed sensor. Roof state and its change event come straight from the sensor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Perception
{
    public class TrafficPerceptionController : MonoBehaviour, ITrafficPerceptionController
    {
        [SerializeField] private Sensor.CeilingSensor ceilingSensor;

        private List<Sensor.SensorBase> sensors = new List<Sensor.SensorBase>();

        /// <summary>
        /// Until Init runs, the list is empty and the callbacks do nothing. Each further call adds
        /// the sensor again, so it would then be updated more than once per frame.
        /// </summary>
        public void Init()
        {
            ceilingSensor.Init(this.gameObject, new Vector3(0, 3f, 0));
            sensors.Add(ceilingSensor);
        }

        public void OnEnable()
        {
            foreach(var sensor in sensors)
            {
                sensor.OnEnable();
            }
        }

        private void OnDisable()
        {
            foreach (var sensor in sensors)
            {
                sensor.OnDisable();
            }
        }

        private void Update()
        {

            foreach (var sensor in sensors)
            {
                sensor.Update();
            }
        }

        /// <summary>
        /// Handlers are stored on the sensor's own delegate, so the sensor raises them directly.
        /// </summary>
        public event Action<bool> OnCeilingChanged
        {
            add { ceilingSensor.onCeilingChanged += value; }
            remove { ceilingSensor.onCeilingChanged -= value; }
        }

        public bool IsRoofed 
        { 
            get => ceilingSensor.IsIn; 
        }

        public bool IsCeilingSensorEnabled
        {
            get => ceilingSensor.enabled;
            set => ceilingSensor.enabled = value;
        }


    }
}
