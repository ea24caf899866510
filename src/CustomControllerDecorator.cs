/*
 * Wraps another injected CustomControllerForRewired and forwards initialization, disposal, naming
 * and input polling to it. Because base.Initialize is not called, the wrapper itself looks up no
 * controller and subscribes to no input event.
 */
using Zenject;

public abstract class CustomControllerDecorator : CustomControllerForRewired {

    [Inject]
    public CustomControllerForRewired controllerToDecorate;

    public override void Initialize() {
        controllerToDecorate.Initialize();
    }

    public override void Dispose() {
        controllerToDecorate.Dispose();
    }

    public override string GetControllerName() {
        return controllerToDecorate.GetControllerName();
    }

    public override void GetInputsFromHardware() {
        controllerToDecorate.GetInputsFromHardware();
    }
}
