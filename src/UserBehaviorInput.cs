using System;
using TellaDor.Services;
using Zenject;

/// <summary>
/// Instructor input for the driver's condition: the breathalyzer and tiredness level actions set a
/// level on the camera service (which blurs and sways the driver's view), and the level up/down
/// actions step through the levels.
/// </summary>
public class UserBehaviorInput : BasicPIInputProxy
{
    /// <summary>
    /// Filled by Zenject. IsReady and every action dereference it, so this object has to be created
    /// through the container.
    /// </summary>
    [Inject]
    private IAWSCameraService _cameraService;

    private Action noneBreathalyzerAction, lowBreathalyzerAction, mediumBreathalyzerAction, highBreathalyzerAction,
        noneTirednessAction, mediumTirednessAction, highTirednessAction,
        breathalyzerUpAction, breathalyzerDownAction, tirednessUpAction, tirednessDownAction;

    /// <summary>
    /// The delegates are built once here, so Tick passes the same instances every frame instead of
    /// allocating new closures.
    /// </summary>
    protected override void Init()
    {
        noneBreathalyzerAction = () => _cameraService.OnBreathalyerLevel(BreathalyzerLevel.NONE);
        lowBreathalyzerAction = () => _cameraService.OnBreathalyerLevel(BreathalyzerLevel.LOW);
        mediumBreathalyzerAction = () => _cameraService.OnBreathalyerLevel(BreathalyzerLevel.MEDIUM);
        highBreathalyzerAction = () => _cameraService.OnBreathalyerLevel(BreathalyzerLevel.HIGH);
        // Tiredness has direct actions for none, medium and high only.
        noneTirednessAction = () => _cameraService.OnTirednessLevel(TirednessLevel.NONE);
        mediumTirednessAction = () => _cameraService.OnTirednessLevel(TirednessLevel.MEDIUM);
        highTirednessAction = () => _cameraService.OnTirednessLevel(TirednessLevel.HIGH);
        // The flag sets the direction: the up actions pass true and the down actions pass false.
        breathalyzerUpAction = () => _cameraService.OnNextBreathalyerLevel(true);
        breathalyzerDownAction = () => _cameraService.OnNextBreathalyerLevel(false);
        tirednessUpAction = () => _cameraService.OnNextTirednessLevel(true);
        tirednessDownAction = () => _cameraService.OnNextTirednessLevel(false);
    }

    protected override bool IsReady() => _cameraService.IsServiceReady;

    protected override void Tick()
    {
        // Every action is checked on each tick in this order, and no check stops the ones after
        // it.
        CheckInputAndDo(RewiredActions.User_BreathalyzerNoneLevel, noneBreathalyzerAction);
        CheckInputAndDo(RewiredActions.User_BreathalyzerLowLevel, lowBreathalyzerAction);
        CheckInputAndDo(RewiredActions.User_BreathalyzerMediumLevel, mediumBreathalyzerAction);
        CheckInputAndDo(RewiredActions.User_BreathalyzerHighLevel, highBreathalyzerAction);
        CheckInputAndDo(RewiredActions.User_TirednessNoneLevel, noneTirednessAction);
        CheckInputAndDo(RewiredActions.User_TirednessMediumLevel, mediumTirednessAction);
        CheckInputAndDo(RewiredActions.User_TirednessHighLevel, highTirednessAction);
        CheckInputAndDo(RewiredActions.User_BreathalyzerLevelUp, breathalyzerUpAction);
        CheckInputAndDo(RewiredActions.User_BreathalyzerLevelDown, breathalyzerDownAction);
        CheckInputAndDo(RewiredActions.User_TirednessLevelUp, tirednessUpAction);
        CheckInputAndDo(RewiredActions.User_TirednessLevelDown, tirednessDownAction);
    }
}
