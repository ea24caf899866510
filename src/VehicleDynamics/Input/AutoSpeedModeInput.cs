/*
 * Polls button actions each frame and forwards them to the vehicle's auto-speed component: held
 * mode buttons choose the preselection switch, one held button sets the dump-floating flag, and
 * two press edges trigger the set and resume commands.
 */
using VehicleDynamics;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class AutoSpeedModeInput : VehicleComponentInput<IAutoSpeedMode>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int CruiseModeId = 493;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int RetarderModeId = 494;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int SetSpeed_SpeedDownId = 495;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int SpeedUpId = 496;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int floatingDumpId = 497;

        public float speedModifiedPerPress = 1;

        PreselectionAutoSpeedMode lastMode;

        public override void Update()
        {
            // Cruise wins over retarder when both are held, and with neither held the switch drops
            // to Off, so a preselection lasts only while its button is held.
            if (inputService.GetButton(CruiseModeId))
            {
                component.SetSwitch(PreselectionAutoSpeedMode.CruisePreselected);
            }
            else if (inputService.GetButton(RetarderModeId))
            {
                component.SetSwitch(PreselectionAutoSpeedMode.RetarderPreSelected);
            }
            else if (!inputService.GetButton(RetarderModeId) && !inputService.GetButton(CruiseModeId))
            {
                component.SetSwitch(PreselectionAutoSpeedMode.Off);
            }
            lastMode = component.ActiveAutoSpeedMode;

            // The flag is inverted: DumpIsFloating is true while the floating-dump button is
            // released and false while it is held.
            component.DumpIsFloating = !inputService.GetButton(floatingDumpId);

            // GetButtonDown fires only on the press frame, so holding the button calls SetAccel
            // once.
            if (inputService.GetButtonDown(SetSpeed_SpeedDownId))
            {
                component.SetAccel();
            }

            if (inputService.GetButtonDown(SpeedUpId))
            {
                component.ResDecel();
            }
        }
    }
}
