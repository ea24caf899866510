/*
 * Picks an excavator priority mode from held buttons each frame and passes it to the
 * priority-modes component, together with the swing, boom and arm axes.
 */
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ExcavatorPriorityModesInput : VehicleComponentInput<IExcavatorPriorityModes>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int SwingPriorityInputID = 514;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int EqualPriorityInputID = 515;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BoomPriorityInputID = 516;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int SwingInputID = 258;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BoomInputID = 252;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int ArmInputID = 257;

        public override void Update()
        {
            component.SetPriorityMode(ChangePosition(), inputService.GetAxis(SwingInputID), inputService.GetAxis(BoomInputID), inputService.GetAxis(ArmInputID));
        }

        ExcavatorPriorityModes.Mode ChangePosition()
        {
            // Boom priority is checked first and wins when both it and equal priority are held,
            // and with neither held the mode is N3. Mode N1 goes with the boom-priority button and
            // N2 with equal priority.
            if (inputService.GetButton(BoomPriorityInputID))
            {
                return ExcavatorPriorityModes.Mode.N1;
            }

            if (inputService.GetButton(EqualPriorityInputID))
            {
                return ExcavatorPriorityModes.Mode.N2;
            }

            return ExcavatorPriorityModes.Mode.N3;
        }
    }
}
