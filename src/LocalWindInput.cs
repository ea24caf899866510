/*
 * Maps four wind-direction input codes to the physics environment service, one fixed direction for
 * each code. Init wraps each SetWindDirection call in a parameterless delegate, IsReady mirrors
 * the service's readiness, and Tick passes each code and its delegate to CheckInputAndDo.
 */
using Zenject;
using TellaDor.Services;
using System;
using TellaDor.Services.EnvironmentService;

public class LocalWindInput : BasicPIInputProxy {
 
    [Inject]
    private IPhysicEnvironmentService physicEnvironment; 

    /// <summary>
    /// Each wrapper fixes one WindDirection value so that it fits CheckInputAndDo's Action
    /// parameter.
    /// </summary>
    private Action backWindAction, frontWindAction, leftWindAction, rightWindAction;
    protected override void Init() {
      frontWindAction = () => physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.FRONT);
      backWindAction = () => physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.BACK);
      leftWindAction = () => physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.LEFT);
      rightWindAction = () => physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.RIGHT);
    }

    protected override bool IsReady() => physicEnvironment.IsServiceReady;

    protected override void Tick() {
      CheckInputAndDo((int) ActionControl.SET_WIND_DIRECTION_FRONT, frontWindAction);
      CheckInputAndDo((int) ActionControl.SET_WIND_DIRECTION_BACK, backWindAction);
      CheckInputAndDo((int) ActionControl.SET_WIND_DIRECTION_LEFT, leftWindAction);
      CheckInputAndDo((int) ActionControl.SET_WIND_DIRECTION_RIGHT, rightWindAction);
    }
  }
