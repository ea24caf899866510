/*
 * Turns cargo buttons into load changes. Init builds a table that maps each action id to a lambda
 * on the vehicle's cargo component, and Update polls every id for a press edge and runs its
 * lambda. The buttons set fixed load fractions, step the load by a quarter, and place the load
 * front, center or back, left, center or right, and up, center or down. Nothing runs while no
 * cargo component was found.
 */
using System.Collections.Generic;
using System;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class CargoInput : BaseInputModule
    {
        ICargo cargo;

        /// <summary>
        /// Each weight field selects the load fraction its lambda sets: 0, 0.25, 0.5, 0.75 and 1.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight0 = 154;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight25 = 155;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight50 = 156;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight75 = 157;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight100 = 158;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int increaseWeight = 351;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int decreaseWeight = 352;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalFront = 159;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalCenter = 161;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalBack = 160;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralLeft = 162;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralRight = 163;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralCenter = 164;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalUp = 165;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalDown = 166;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalCenter = 167;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityLow = 168;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityMid = 170;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityHigh = 169;

        /// <summary>
        /// The table is keyed by action id, so every id in this class must be distinct, or Add
        /// throws ArgumentException in InitDict.
        /// </summary>
        Dictionary<int, Action> onPressedActions = new Dictionary<int, Action>();

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            cargo = v.GetInteriorComponent<ICargo>();
            InitDict();
        }

        void InitDict()
        {
            // The table is replaced rather than reused, so a second Init rebuilds it instead of
            // failing on duplicate keys.
            onPressedActions = new Dictionary<int, Action>();
            // The lambdas read the cargo field when they run, not when they are built.
            onPressedActions.Add(weight0, () => cargo.SetLoadPercentage(0));
            onPressedActions.Add(weight25, () => cargo.SetLoadPercentage(0.25f));
            onPressedActions.Add(weight50, () => cargo.SetLoadPercentage(0.5f));
            onPressedActions.Add(weight75, () => cargo.SetLoadPercentage(0.75f));
            onPressedActions.Add(weight100, () => cargo.SetLoadPercentage(1f));
            // Passes +0.25 or -0.25 to IncreaseLoadPercentage; any limit on the resulting load is
            // left to the cargo component.
            onPressedActions.Add(increaseWeight, () => cargo.IncreaseLoadPercentage(0.25f));
            onPressedActions.Add(decreaseWeight, () => cargo.IncreaseLoadPercentage(-0.25f));
            onPressedActions.Add(cargoLongitudinalFront, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoLongitudinalCenter, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Middle));
            onPressedActions.Add(cargoLongitudinalBack, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Inferior));
            // Lateral left maps to Inferior and right to Superior, matching longitudinal front to
            // Superior and back to Inferior.
            onPressedActions.Add(cargoLateralLeft, () => cargo.SetLateralPosition(Cargo.LoadPosition.Inferior));
            onPressedActions.Add(cargoLateralRight, () => cargo.SetLateralPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoLateralCenter, () => cargo.SetLateralPosition(Cargo.LoadPosition.Middle));
            onPressedActions.Add(cargoVerticalUp, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoVerticalDown, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Inferior));
            onPressedActions.Add(cargoVerticalCenter, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Middle));
        }

        public override void Update()
        {
            // Guards against vehicles without a cargo component, which would otherwise reach the
            // lambdas with a null cargo.
            if (cargo != null)
                SetWeight();
        }

        void SetWeight()
        {
            // Every id is checked each frame in this fixed order, so several buttons pressed in
            // the same frame all run in sequence. For example, with weight100 and increaseWeight
            // pressed together, the preset applies first and the step after it.
            CheckWeightInput(weight0);
            CheckWeightInput(weight25);
            CheckWeightInput(weight50);
            CheckWeightInput(weight75);
            CheckWeightInput(weight100);
            CheckWeightInput(increaseWeight);
            CheckWeightInput(decreaseWeight);
            CheckWeightInput(cargoLongitudinalFront);
            CheckWeightInput(cargoLongitudinalCenter);
            CheckWeightInput(cargoLongitudinalBack);
            CheckWeightInput(cargoLateralLeft);
            CheckWeightInput(cargoLateralRight);
            CheckWeightInput(cargoLateralCenter);
            CheckWeightInput(cargoVerticalUp);
            CheckWeightInput(cargoVerticalDown);
            CheckWeightInput(cargoVerticalCenter);
        }

        void CheckWeightInput(int actionId)
        {
            // IsButtonDown fires only on the press frame, so a held button applies its action
            // once.
            if (!IsButtonDown(actionId))
                return;

            onPressedActions[actionId]();
        }

        public override bool IsReady()
        {
            // Once true, the result is cached and the cargo component is not checked again.
            if (!isReady)
                isReady = cargo.IsNotNull() && cargo.IsNotNull();
            return isReady;
        }
    }
}
