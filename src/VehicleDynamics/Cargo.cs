/*
 * Defines the shared contract for a vehicle load. It includes a serializable Settings bundle
 * applied through ApplySettings, three LoadPosition axes that subclasses change through protected
 * setters, and fill-level checks built on GetFillLevel. It also has an OnLoadChanged event that
 * subclasses raise through FireOnLoadChanged.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public abstract class Cargo : MonoBehaviour
    {
        /// <summary>
        /// Values copied into a cargo by ApplySettings; in BaseSolidCargo, loadtime becomes
        /// LOAD_CHANGING_TIME, and each Vector2 size holds the Inferior offset in x and the
        /// Superior offset in y.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public bool hasCargo;

            public Type type = Type.Vehicle;
            public float payload = 0;
            public float loadtime = 2f;

            public Vector3 middle = Vector3.zero;
            public Vector2 length = Vector2.one;
            public Vector2 width = Vector2.one;
            public Vector2 height = Vector2.one;
        }

        public enum LoadPosition { Middle, Superior, Inferior }
        public enum Type { Vehicle, Liquid, Bucket, PhysicParticles }

        public enum ViscosityMode
        {
            Low, Medium, High
        }

        /// <summary>
        /// All three axes start at Middle, so a new cargo adds no offset on any axis.
        /// </summary>
        private LoadPosition lateralPosition = LoadPosition.Middle;
        private LoadPosition verticalPosition = LoadPosition.Middle;
        private LoadPosition longitudinalPosition = LoadPosition.Middle;

        public LoadPosition LateralPosition
        {
            get => lateralPosition;
            protected set { lateralPosition = value; }
        }
        public LoadPosition VerticalPosition
        {
            get => verticalPosition;
            protected set { verticalPosition = value; }
        }
        public LoadPosition LongitudinalPosition
        {
            get => longitudinalPosition;
            protected set { longitudinalPosition = value; }
        }

        public abstract void Init(VehiclePhysics.VehicleBase vehicleBase);

        // NO TODOS LA IMPLEMENTAN
        public virtual void Reposition(Vector3 position, Quaternion rotation) { }
        /// <summary>
        /// These default versions ignore the request; BaseSolidCargo overrides them to move the
        /// load smoothly.
        /// </summary>
        public virtual void SetLateralPosition(LoadPosition newPos) { }
        public virtual void SetVerticalPosition(LoadPosition newPos) { }
        public virtual void SetLongitudinalPosition(LoadPosition newPos) { }

        public abstract void ApplySettings(Settings settings);
        public abstract void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal);
        public abstract void SetFillLevel(float newFillLevel);
        public abstract float GetFillLevel();
        #region Suddenly Check
        public abstract void EmptySuddenly();
        /// <summary>
        /// Mathf.Approximately allows a small tolerance, so a fill level one float rounding step
        /// away from 1 or 0 still counts as full or empty.
        /// </summary>
        public bool IsFull() => Mathf.Approximately(GetFillLevel(), 1f);
        public bool IsEmpty() => Mathf.Approximately(GetFillLevel(), 0f);
        #endregion


        /// <summary>
        /// Seconds a load change takes; BaseSolidCargo.ApplySettings overwrites it with the
        /// settings' loadtime.
        /// </summary>
        public float LOAD_CHANGING_TIME = 2f;

        #region READ ONLY
        public abstract Type CargoType { get; }
        public abstract float Payload { get; }
        public abstract float SetPayload { set; }
        public abstract float Mass { get; }
        #endregion

        public virtual ViscosityMode Viscosity => ViscosityMode.Low;
        public virtual void SetViscosity(ViscosityMode vM) { }

        public abstract Rigidbody CargoBody { get; }

        public bool IsLoadChanging { get; protected set; }
        public event Action OnLoadChanged;
        protected void FireOnLoadChanged()
        {
            // Does nothing when no handler is attached.
            if (OnLoadChanged != null) OnLoadChanged();
        }
    }
}
