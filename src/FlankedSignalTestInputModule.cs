/*
 * Drives a FilteredSignalEdge from the keyboard space key so its edge filtering can be tried out
 * while running. Init must run before Update, because Update polls the edge object that Init
 * creates. Init also attaches OnSpaceDown to the edge's OnHigh event, and Dispose detaches it
 * again.
 */
using Rewired;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Input;
using TellaDor.Services;

public class FlankedSignalTestInputModule : BaseInputModule
{
    [ActionIdProperty(typeof(RewiredActions))]
    public int ActionToTest = 30;


    private CustomController _customController;
    private Player _rewiredPlayer;
    private FilteredSignalEdge _testingFlankedSignal;
    const float UP_TEST_TIME = 0.01f;
    const float DOWN_TEST_TIME = 0.01f;

    public override void Init(IVehicle v, IInputService inputService)
    {
        base.Init(v, inputService);
        // The lambda reads the space key through GetButton each time the edge object samples it,
        // and both timing arguments are 0.01.
        _testingFlankedSignal = new FilteredSignalEdge(() => { return GetButton(); }, UP_TEST_TIME, DOWN_TEST_TIME);
        _testingFlankedSignal.OnHigh += OnSpaceDown;
        _rewiredPlayer = ReInput.players.GetPlayer("Military");
        _customController = _rewiredPlayer.controllers.GetControllerWithTag<CustomController>("BabelMilitary");
    }

    public override void Dispose()
    {
        base.Dispose();
        _testingFlankedSignal.OnHigh -= OnSpaceDown;
    }

    private void OnSpaceDown()
    {
    }

    public bool GetButton()
    {
        return UnityEngine.Input.GetKey(KeyCode.Space);
    }

    public override void Update()
    {
        // The edge is polled only here, so it samples the key once per call from the owning input
        // system.
        _testingFlankedSignal.Update();
    }
}
