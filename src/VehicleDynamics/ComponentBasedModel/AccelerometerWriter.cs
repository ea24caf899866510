/*
 * Forwards accelerometer readings to the data bus, scaled by the Physics.gravity magnitude
 * captured at construction. Inject subscribes to the component's high-acceleration event, which
 * stores a pending collision value. Write publishes that value once and clears it, and Dispose
 * removes the subscription.
 */
namespace VehicleDynamics.ComponentBasedModel {
    using NorvoVia;
    using TellaDor.Services.Bus;
    using System;
    using UnityEngine;
    using TellaDor.Services;

    public class AccelerometerWriter : ComponentWriter<IAccelerometer, AccelerometerWriter>, IBusWriter {

        private float _gravityMagnitude;
        private double _lastCollisionAccelerationAverage;
        private bool _hasWrite;
        private float _valueToWrite;

        public AccelerometerWriter() {
            _gravityMagnitude = Physics.gravity.magnitude;
        }

        protected override void Inject(IDataBusService bus, IAccelerometer component) {
            base.Inject(bus, component);
            component.OnHighAcceleration += HandleOnHightAcceleration;
        }

        /// <summary>
        /// Only the latest event between two Write calls survives; for example, 19.6 with gravity
        /// 9.81 stores about 2.0.
        /// </summary>
        private void HandleOnHightAcceleration(float acc) {
            _hasWrite = true;
            _valueToWrite = acc / _gravityMagnitude;
        }

        public void Write() {
            bus.Write(DataBusKey.UserAcceleration, (float)Math.Round((component.Acceleration.magnitude / _gravityMagnitude),2));
            // Without a fresh event this writes 0, so a collision shows on the bus for a single
            // write only.
            bus.Write(DataBusKey.CollisionAcceleration, _hasWrite ? _valueToWrite : 0f);
            bus.Write(DataBusKey.CollisionAccelerationAverage, (float)Math.Round((component.CollisionAccelerationAverage / _gravityMagnitude),2));
            _hasWrite = false;
        }

        public void Dispose() {
            component.OnHighAcceleration -= HandleOnHightAcceleration;
        }

    }
}
