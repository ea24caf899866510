/*
 * Passes the lift and tilt axes to a machinery blade component on each Update. A blocking button
 * forces both values to zero.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class MachineryBladeInput : VehicleComponentInput<IMachineryBlade>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int liftInputId = 294;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int tiltInputId = 295;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int blockingInputsId = 539;

        public override void Update()
        {
            // All three inputs are read before any setter runs. While the block button is held,
            // both setters get 0 whatever the stick position.
            bool blockInputs = inputService.GetButton(blockingInputsId);
            float liftAxis = inputService.GetAxis(liftInputId);
            float tiltAxis = inputService.GetAxis(tiltInputId);

            component.SetLiftInput(blockInputs ? 0f : liftAxis);
            component.SetTiltInput(blockInputs ? 0f : tiltAxis);
        }
    }
}
