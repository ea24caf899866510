/*
 * Gives a vehicle one active cargo component and forwards load, position, viscosity and
 * repositioning commands to it. InjectDependencies records the rigidbody mass as tare and creates
 * the running mean. It builds the cargo at once when createWhenVehicleReady is set; otherwise the
 * cargo is built when serialized settings arrive through ApplySettings. CreateCargo picks the
 * concrete component from settings.type, reusing a matching one or replacing a different one. The
 * cargo's OnLoadChanged is raised again as this component's own event. InjectDependencies must run
 * before any load change, because it sets up the vehicle reference and the mean.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    [DisallowMultipleComponent]
    public class CargoComponent : BaseVehicleComponent, ICargo, ISerializedSettingsReceiver
    {
        /// <summary>
        /// Raised each time the active cargo reports that a load change has finished, relayed
        /// through OnCargoLoadChanged.
        /// </summary>
        public event Action OnLoadChanged;

        /// <summary>
        /// Reads the type from the active cargo, so it is only valid after CreateCargo has run with
        /// hasCargo set.
        /// </summary>
        public Cargo.Type Type {
            get {
                return cargo.CargoType;
            }
        }

        private Cargo cargo;
        private VehicleBase vehicleBase;
        private Rigidbody vehicleRb;

        /// <summary>
        /// Rigidbody mass captured in InjectDependencies, before any cargo is created.
        /// </summary>
        private float tare;
        /// <summary>
        /// Last requested load fraction; SetLoadPercentage keeps it in 0..1, while SetLoad stores
        /// whatever it is given.
        /// </summary>
        private float percentage;
        /// <summary>
        /// Accumulates every value passed to SetLoadPercentage on a 0..100 scale, repeated values
        /// included.
        /// </summary>
        private TinyMean mean;
        private float _meanLoadPercentage;

        /// <summary>
        /// When true, the cargo is built during InjectDependencies instead of waiting for
        /// ApplySettings.
        /// </summary>
        public bool createWhenVehicleReady;
        public Cargo.Settings settings;

        /// <summary>
        /// Maps each Cargo.Type to the component class that implements it; rebuilt on every
        /// CreateCargo.
        /// </summary>
        private Dictionary<Cargo.Type, Type> typeToComponent;

        #region Cargo Info
        public float Tare {
            get {
                return tare;
            }
        }

        /// <summary>
        /// Tare plus current cargo mass, e.g. tare 1000 and cargo mass 500 give 1500; before
        /// injection it is 0.
        /// </summary>
        public float WholeWeight {
            get {
                if (vehicleRb == null) {
                    return 0.0f;
                }

                return tare + (cargo != null ? cargo.Mass : 0.0f);
            }
        }

        public float LoadingChangeTime
        {
            get
            {
                if (cargo == null)
                {
                    return 0.0f;
                }

                return cargo.LOAD_CHANGING_TIME;
            }
        }

        public float LoadWeight {
            get {
                if (cargo == null) {
                    return 0.0f;
                }
                return cargo.Mass;
            }
        }

        /// <summary>
        /// Returns the stored request, not the live level; a cargo that changes gradually can lag
        /// behind it, and FillLevel reads the live value.
        /// </summary>
        public float LoadPercentage {
            get {
                return percentage;
            }
        }

        /// <summary>
        /// Each position getter falls back to Middle while no cargo exists.
        /// </summary>
        public Cargo.LoadPosition LateralPosition {
            get {
                if (cargo == null) {
                    return Cargo.LoadPosition.Middle;
                }

                return cargo.LateralPosition;
            }
        }

        public Cargo.LoadPosition VerticalPosition {
            get {
                if (cargo == null) {
                    return Cargo.LoadPosition.Middle;
                }
                return cargo.VerticalPosition;
            }
        }

        public Cargo.LoadPosition LongitudinalPosition {
            get {
                if (cargo == null) {
                    return Cargo.LoadPosition.Middle;
                }
                return cargo.LongitudinalPosition;
            }
        }

        public Cargo.ViscosityMode Viscosity {
            get {
                return cargo.Viscosity;
            }
        }

        public float Payload {
            get {
                return cargo.Payload;
            }
        }

        /// <summary>
        /// Mean of all clamped percentages passed to SetLoadPercentage, on a 0..100 scale.
        /// </summary>
        public float AverageLoadPercent()
        {
            return _meanLoadPercentage;
        }

        public bool IsLoadChanging {
            get {
                return cargo.IsLoadChanging;
            }
        }
        #endregion

        #region Component Reliant
        public override void InjectDependencies(IContainer container)
        {
            base.InjectDependencies(container);

            // The rigidbody comes from the vehicle's VehicleBase, and its mass at this moment
            // becomes the tare.
            vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            vehicleRb = vehicleBase.cachedRigidbody;

            tare = vehicleRb.mass;
            mean = new TinyMean();

            if (createWhenVehicleReady) {
                CreateCargo();
            }
        }
        #endregion

        /// <summary>
        /// Builds or swaps the cargo component, initialises it with the vehicle, then pushes the
        /// settings. Afterwards it reapplies the stored percentage with all three positions set to
        /// Middle. The event is unsubscribed before it is subscribed, so a reused component does
        /// not deliver the event twice after repeated calls.
        /// </summary>
        private void CreateCargo() {
            if (!settings.hasCargo)
            {
                return;
            }

            InitTypeToComponentDictionary();
            cargo = AddOrGetComponentAndDestroyOther(settings.type);

            cargo.Init(vehicleBase);
            cargo.ApplySettings(settings);
            cargo.OnLoadChanged -= OnCargoLoadChanged;
            cargo.OnLoadChanged += OnCargoLoadChanged;

            SetLoad(percentage, Cargo.LoadPosition.Middle, Cargo.LoadPosition.Middle, Cargo.LoadPosition.Middle);
        }

        private void InitTypeToComponentDictionary()
        {
            typeToComponent = new Dictionary<Cargo.Type, Type>() {
                { Cargo.Type.Vehicle, typeof(VehicleCargo) },
                { Cargo.Type.Liquid, typeof(LiquidCargo) },
                { Cargo.Type.Bucket, typeof(SolidCargo)  },
                { Cargo.Type.PhysicParticles, typeof(ParticlesCargo) }
            };
        }

        /// <summary>
        /// Reuses the existing cargo when its type already matches. Otherwise it disables and
        /// destroys that cargo and adds the mapped class. For example, an existing LiquidCargo with
        /// a requested type of Bucket is removed and replaced by a new SolidCargo. A type missing
        /// from the dictionary throws KeyNotFoundException.
        /// </summary>
        private Cargo AddOrGetComponentAndDestroyOther(Cargo.Type cargoType)
        {
            var toBeAdded = typeToComponent[cargoType];

            var c = GetComponent<Cargo>();

            if (c != null)
            {
                if (c.CargoType == cargoType) {
                    return c;
                }

                // Destroy only takes effect at the end of the frame, so disabling stops the old
                // cargo's updates in the meantime.
                c.enabled = false;
                Destroy(c);
            }
            
            c = gameObject.AddComponent(toBeAdded) as Cargo;
            return c;
        }

        /// <summary>
        /// Stores the settings and rebuilds, so a type change in the settings swaps the component.
        /// </summary>
        private void ApplySettings(Cargo.Settings s) {
            settings = s;

            CreateCargo();
        }
        
        #region Command Reliant
        public void ApplySettings(ISerializedSettings s)
        {
            ApplySettings(s.CargoSettings);
        }

        /// <summary>
        /// Pushes new settings into the existing cargo without changing its type; it needs a cargo
        /// to exist already.
        /// </summary>
        public void Reconfigure(Cargo.Settings s) {
            settings = s;
            cargo.ApplySettings(settings);
        }

        /// <summary>
        /// Stores the percentage unclamped and does not feed the running mean, unlike
        /// SetLoadPercentage.
        /// </summary>
        public void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal)
        {
            if (!settings.hasCargo) {
                return;
            }

            this.percentage = percentage;
            cargo.SetLoad(percentage, lateral, vertical, longitudinal);
        }

        /// <summary>
        /// Clamps to 0..1 and records the value in the mean. It forwards to the cargo only when the
        /// value differs from the stored one. For example, 1.3 becomes 1.0 and adds 100 to the
        /// mean, but if 1.0 is already stored the cargo is not called.
        /// </summary>
        public void SetLoadPercentage(float percentage)
        {
            if (!settings.hasCargo) {
                return;
            }

            percentage = Mathf.Clamp01(percentage);
            mean.Add(percentage * 100);
            _meanLoadPercentage = mean.Mean;

            if (percentage != this.percentage) {
                this.percentage = percentage;

                cargo.SetFillLevel(percentage);
            }
        }

        /// <summary>
        /// Skips the hasCargo guard and leaves the stored percentage unchanged.
        /// </summary>
        public void EmptySuddenly()
        {
            cargo.EmptySuddenly();
        }

        /// <summary>
        /// Adds delta to the stored fraction before clamping, e.g. 0.8 + 0.5 gives 1.0, and a
        /// negative delta lowers the load.
        /// </summary>
        public void IncreaseLoadPercentage(float delta) {
            SetLoadPercentage(percentage + delta);
        }

        public void SetLateralPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) {
                return;
            }
            cargo.SetLateralPosition(newPos);
        }

        public void SetViscosity(Cargo.ViscosityMode viscosity) {
            if (!settings.hasCargo) {
                return;
            }
            cargo.SetViscosity(viscosity);
        }

        public void Reposition(Vector3 position, Quaternion rotation) {
            if (!settings.hasCargo) {
                return;
            }
            cargo.Reposition(position, rotation);
        }


        public void SetVerticalPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) {
                return;
            }
            cargo.SetVerticalPosition(newPos);
        }

        public void SetLongitudinalPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) {
                return;
            }
            cargo.SetLongitudinalPosition(newPos);
        }
        #endregion

        #region Cargo Info
        /// <summary>
        /// These queries read the cargo directly and need it to exist.
        /// </summary>
        public bool IsFull() {
            return cargo.IsFull();
        }

        public bool IsEmpty() {
            return cargo.IsEmpty();
        }

        public float FillLevel() {
            return cargo.GetFillLevel();
        }

        #endregion
        private void OnCargoLoadChanged()
        {
            OnLoadChanged?.Invoke();
        }

        /// <summary>
        /// Detaches from the cargo, because that component can remain on the GameObject after this
        /// one is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (cargo != null) {
                cargo.OnLoadChanged -= OnCargoLoadChanged;
            }
        }
    }
}
