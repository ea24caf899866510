/*
 * Works as an inspector test harness for a snow plow on the same GameObject. Each frame it pushes
 * the slider values into the plow and its salt spreader, then copies the resulting state back into
 * debug fields. Per-blade values go through two BladeDebug wrappers. Context-menu entries simulate
 * a hydraulic failure and toggle floating mode.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class SnowInputController : MonoBehaviour
    {
        [Range(-1.0f, 1.0f)]
        public float liftInput;
        [Range(-1.0f, 1.0f)]
        public float leftJostick;
        [Range(-1.0f, 1.0f)]
        public float rightJostick;
        public float snowHeight;
        public bool saltSpreadOn;
        [Range(0.0f, 1.0f)]
        public float saltSpreadInput;

        private ISnowPlow snowPlow;
        private ISaltSpreader saltSpreader;

        [Header("Debug")]
        public float saltSpreadRate;
        public float saltSpreadAccumulated;
        public float lift;
        public float liftSpeed;
        public float liftPercentage;
        public float liftRange;
        public float liftFromMinimum;
        public bool isInFloatingMode;

        [Serializable]
        public class BladeDebug
        {
            private IBlade blade;
            public float turnInput;
            public float turn;
            public float affectedHeight;
            public float affectedArea;
            public float removingRate;
            public float snowRemovedAccumulated;
            public float throwingDistance;
            public float turnPercentage;
            public float range;
            public float turnFromMinimun;
            public Vector3 position;

            public void SetBlade(IBlade blade)
            {
                this.blade = blade;
            }

            public void Update()
            {
                turnInput = blade.TurnInput;
                turn = blade.Turn;
                affectedHeight = blade.AffectedHeight;
                affectedArea = blade.AffectedArea;
                removingRate = blade.RemovingRate;
                snowRemovedAccumulated = blade.SnowRemovedAccumulated;
                throwingDistance = blade.ThrowingDistance;
                turnPercentage = blade.TurnPercentage;
                range = blade.Range;
                turnFromMinimun = blade.TurnFromMinimum;
                position = blade.LimitPosition;
            }
        }
        public BladeDebug leftBlade;
        public BladeDebug rightBlade;

        private void Awake()
        {
            // Needs a SnowPlow on this GameObject, or the next line fails.
            snowPlow = GetComponent<SnowPlow>();
            saltSpreader = snowPlow.SaltSpreader;
        }
        private void Start()
        {
            // Start runs before the first Update, so both wrappers have a blade before their
            // Update reads from it.
            leftBlade.SetBlade(snowPlow.LeftBlade);
            rightBlade.SetBlade(snowPlow.RightBlade);
        }

        private void Update()
        {
            SetInput();
            // Reads back after pushing inputs. What it shows depends on whether the plow's own
            // Update has already run this frame.
            GetValues();
            leftBlade.Update();
            rightBlade.Update();
        }

        void SetInput()
        {
            // The plow may ignore this value when control is disabled, or force it to -1 during a
            // failure or in floating mode.
            snowPlow.SetLiftInput(liftInput);
            saltSpreader.SetOn(saltSpreadOn);
            saltSpreader.SetSaltSpreaderInput(saltSpreadInput);
            // For non-Plow types only the left stick has any effect.
            snowPlow.SetTurnInput(leftJostick, rightJostick);
            snowPlow.SetSnowHeight(snowHeight);
        }

        void GetValues()
        {
            saltSpreadRate = saltSpreader.SpreadRate;
            saltSpreadAccumulated = saltSpreader.SpreadAccumulated;
            lift = snowPlow.Lift;
            liftSpeed = snowPlow.LiftSpeed;
            liftPercentage = snowPlow.LiftPercentage;
            liftRange = snowPlow.Range;
            liftFromMinimum = snowPlow.LiftFromMinimum;
            isInFloatingMode = snowPlow.IsInFloatingMode;
        }

        [ContextMenu("Hydraulic Failure")]
        void HydaulicFailure()
        {
            // Nothing here clears the failure again.
            snowPlow.SetHydraulicFailure(true);
        }
        [ContextMenu("Toggle Floating Mode")]
        void FloatingMode()
        {
            // Does nothing while blade control is disabled.
            snowPlow.SetFloatingMode(!snowPlow.IsInFloatingMode);
        }
    }
}
