/*
 * PlayMaker action that sets the shared simulator mode to the value chosen in the inspector, then
 * finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.SimulatorModes;
using Zenject;

[ActionCategory("SMK Configuration")]
public class SetSimulatorModeAction : FsmStateAction
{
    [Inject]
    private ISimulatorModes simMode;

    public Mode modeSelected;

    public override void OnEnter()
    {
        base.OnEnter();

        simMode.Mode = modeSelected;

        Finish();
    }
}
