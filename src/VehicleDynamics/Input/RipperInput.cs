/*
 * Passes the ripper lift and tilt axes, plus a blocking flag from a button, to the ripper
 * component on each Update.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class RipperInput : VehicleComponentInput<IRipper>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int liftInputId = 292;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int tiltInputId = 293;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int blockingInputsId = 539;

        public override void Update()
        {
            bool blockInputs = inputService.GetButton(blockingInputsId);
            float liftAxis = inputService.GetAxis(liftInputId);
            float tiltAxis = inputService.GetAxis(tiltInputId);

            // The block flag is set before the axes, so the component already has it when the
            // zeroed lift and tilt arrive. While blocked, both axes are passed as 0.
            component.InputsBlocked = blockInputs;
            component.SetLiftInput(blockInputs ? 0 : liftAxis);
            component.SetTiltInput(blockInputs ? 0 : tiltAxis);
        }
    }
}
