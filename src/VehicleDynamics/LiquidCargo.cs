/*
 * Drives a VPLiquidCargo component that Init adds, treating its fill level (0..1) times
 * maxCargoMass as the cargo mass. Fill changes run as DOTween tweens over LOAD_CHANGING_TIME;
 * IsLoadChanging is raised while a tween updates, and OnLoadChanged fires when it completes.
 * ApplySettings turns the settings' min/max ranges into tank size and sets the payload. Init must
 * run before the other members, because it creates both the VP component and the viscosity table.
 */
using System;
using System.Collections.Generic;
using VehiclePhysics;
using UnityEngine;
using DG.Tweening;

namespace VehicleDynamics
{
    public class LiquidCargo : Cargo
    {
        public override Cargo.Type CargoType {
            get {
                return Cargo.Type.Liquid;
            }
        }

        [SerializeField]
        private ViscosityMode viscosityMode;

        private VPLiquidCargo vpLiquidCargo;
        /// <summary>
        /// Built in Init; SetViscosity looks up Low, Medium or High here, and a missing key throws.
        /// </summary>
        private Dictionary<ViscosityMode, float> viscosity;

        public override float Payload {
            get {
                return vpLiquidCargo.maxCargoMass;
            }
        }

        public override float SetPayload
        {
            set {
                vpLiquidCargo.maxCargoMass = value;
            }
        }

        /// <summary>
        /// For example, fill level 0.25 with payload 8000 gives 2000.
        /// </summary>
        public override float Mass {
            get {
                return vpLiquidCargo.fillLevel * Payload;
            }
        }

        public override ViscosityMode Viscosity {
            get {
                return viscosityMode;
            }
        }

        /// <summary>
        /// Caches the first lookup; while none is found, the lookup repeats on each access.
        /// </summary>
        private Rigidbody Rb {
            get
            {
                if (rb == null) {
                    rb = GetComponent<Rigidbody>();
                }
                return rb;
            }
        }

        private Rigidbody rb;
        private Tween fillTween;

        public override void Init(VehicleBase vehicleBase) {
            vpLiquidCargo = gameObject.AddComponent<VPLiquidCargo>();

            // Vehicle Physics Values for Cargo Viscosity
            viscosity = new Dictionary<ViscosityMode, float>() {
                { ViscosityMode.Low, 100f },
                { ViscosityMode.Medium, 200f },
                { ViscosityMode.High, 400f }
            };

            // Load is empty by default
            vpLiquidCargo.fillLevel = 0f;
        }

        /// <summary>
        /// Only cancels the cargo body's motion; the body is not moved.
        /// </summary>
        public override void Reposition(Vector3 position, Quaternion rotation) {
            ResetRigidbody();
        }

        private void ResetRigidbody() {
            var rb = Rb;
            if (rb == null) {
                return;
            }
            // A VelocityChange equal to the negative velocity brings linear and angular motion to
            // zero in one step.
            rb.AddForce(-rb.velocity, ForceMode.VelocityChange);
            rb.AddTorque(-rb.angularVelocity, ForceMode.VelocityChange);
        }
        
        /// <summary>
        /// Liquid cargo uses only the fill level; the three positions are ignored.
        /// </summary>
        public override void SetLoad(float fillLevel, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal)
        {
            SetFillLevel(fillLevel);
        }

        /// <summary>
        /// Kills any running tween so two tweens do not write the level at once. The new tween
        /// starts from the current level, e.g. at 0.4 on the way to 1.0, a request for 0.2 tweens
        /// from 0.4 down to 0.2.
        /// </summary>
        public override void SetFillLevel(float newFillLevel) {

            if (fillTween != null)
            {
                fillTween.Kill();
            }
            

            fillTween = DOTween.To(GetFillLevel, x => { vpLiquidCargo.fillLevel = x; }, newFillLevel, LOAD_CHANGING_TIME)
                                .OnUpdate(OnUpdateChangingLoad)
                                .OnComplete(OnCompleteChangingLoad);
        }

        /// <summary>
        /// Drops the level to zero at once; the tween is killed, so its completion event does not
        /// fire.
        /// </summary>
        public override void EmptySuddenly()
        {
            if (fillTween != null)
            {
                fillTween.Kill();
            }

            vpLiquidCargo.fillLevel = 0;
        }

        private void OnUpdateChangingLoad()
        {
            IsLoadChanging = true;
        }

        private void OnCompleteChangingLoad()
        {
            IsLoadChanging = false;
            FireOnLoadChanged();
        }

        public override float GetFillLevel() {
            return vpLiquidCargo.fillLevel;
        }

        public void SetMass(float m) {
            // InverseLerp clamps, so with payload 8000 a mass of 2000 gives 0.25, and any mass
            // above 8000 gives 1.
            float newFillLevel = Mathf.InverseLerp(0, Payload, m); 
            SetFillLevel(newFillLevel);
        }

        public override void ApplySettings(Cargo.Settings settings) {
            // Size
            vpLiquidCargo.localPosition = settings.middle;

            // Each range is a (min, max) pair, so a width of (-1.2, 1.2) gives a size of 2.4.
            vpLiquidCargo.tankerSize.x = settings.width.y - settings.width.x;
            vpLiquidCargo.tankerSize.y = settings.height.y - settings.height.x;
            vpLiquidCargo.tankerSize.z = settings.length.y - settings.length.x;

            // Mass
            vpLiquidCargo.maxCargoMass = settings.payload;
        }

        public override void SetViscosity(ViscosityMode vM) {
            viscosityMode = vM;
            var viscosityToSet = viscosity[viscosityMode];

            vpLiquidCargo.viscosityFactor = viscosityToSet;
        }

        public override Rigidbody CargoBody {
            get {
                return Rb;
            }
        }
    }
}
