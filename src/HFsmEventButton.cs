/*
 * Forwards a click to PlayMaker state machines as the event named in fsmEvent: every PlayMakerFSM
 * on the simulator object receives it, and the login FSM also receives it unless isGlobalEvent is
 * set. Subclasses hook in through SetValues, run once at injection, and SendData, run for each
 * simulator FSM just before its event.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;


public class HFsmEventButton : HButton {

    public bool isGlobalEvent;

    public string fsmEvent;

    [Inject]
    private TellaDor.FsmFactory playmakerFSMGameObject;

    protected PlayMakerFSM[] simFSM;

    protected PlayMakerFSM loginFSM;

    [Inject]
    public virtual void Initialize() {
        // Runs before the FSMs are looked up, so subclass values are in place before any click can
        // arrive.
        SetValues();

        GameObject simFSMGO = playmakerFSMGameObject.GetSimulatorFsm();
        simFSM = simFSMGO.GetComponents<PlayMakerFSM>();

        // The login FSM is made only in simulation mode; elsewhere the buttons reach the simulator FSM alone.
        GameObject loginFSMGO = playmakerFSMGameObject.GetLoginFsm();
        loginFSM = ObjectUtil.IsNotNull(loginFSMGO) ? loginFSMGO.GetComponent<PlayMakerFSM>() : null;
    }

	public override void ProcessOnClick () {
        if(ObjectUtil.IsNotNull(simFSM)) {
            foreach (PlayMakerFSM simSM in simFSM) {
                // Data goes to each FSM before its event, so the FSM already has it when it
                // handles fsmEvent.
                SendData(simSM);
                simSM.SendEvent(fsmEvent);
            }
        }

        if (ObjectUtil.IsNotNull(loginFSM) && !isGlobalEvent) {
            loginFSM.SendEvent(fsmEvent);
        }
    }
    public override void ProcessOnSelect()
    {
    }

    protected virtual void SendData(PlayMakerFSM playMakerFsm) { }

    protected virtual void SetValues() { }

    public override void ApplyData(object data) { }

    public override void RefreshData(object data) { }
}
