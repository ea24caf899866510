/*
 * Turns instructor input codes into calls on the injected environment service. The codes cover
 * daytime, weather, road modifiers, weather intensity and wind intensity. Init builds one
 * parameterless delegate for each fixed setting, and IsReady uses the service's own readiness
 * flag. Tick pairs each ActionControl code with either one of those delegates or a service method
 * group such as NextDaytime, and hands each pair to the inherited CheckInputAndDo. The delegates
 * capture this, not the service, so they read the injected field each time they run.
 */
using Zenject;

using TellaDor.Services.EnvironmentService;
using System;

public class EnvironmentInput : BasicPIInputProxy {
  /// <summary>
  /// Filled by Zenject field injection; every delegate, IsReady and Tick dereference it.
  /// </summary>
  [Inject]
  private IEnvironmentService environmentService;

  /// <summary>
  /// There is one zero-argument wrapper for each fixed value, because CheckInputAndDo takes an
  /// Action and the service setters need an argument; stepping operations such as NextWeather need
  /// no wrapper.
  /// </summary>
  private Action fogAction,
    aquaplaningAction,
    oilAction,
    asphaltAction,
    duskAction, dayAction, dawnAction, nightAction,
    sunnyAction, cloudyAction, rainyAction, icyAction, hailAction, snowAction,
    lowIntensityAction, moderateIntensityAction, highIntensityAction,
    icyAdherentAction,
    lowIntensityWindAction, moderateIntensityWindAction, highIntensityWindAction, noneIntensityWindAction;

  protected override void Init() {
    // The same SetModifier name receives daytime, weather and road-modifier values alike; between
    // these groups only the enum type of the argument differs.
    duskAction = () => environmentService.SetModifier(EnvironmentParams.TDaytime.DUSK);
    dayAction = () => environmentService.SetModifier(EnvironmentParams.TDaytime.DAY);
    dawnAction = () => environmentService.SetModifier(EnvironmentParams.TDaytime.DAWN);
    nightAction = () => environmentService.SetModifier(EnvironmentParams.TDaytime.NIGHT);
    sunnyAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.SUNNY);
    cloudyAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.CLOUDY);
    icyAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.ICY);
    rainyAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.RAINY);
    hailAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.HAIL);
    snowAction = () => environmentService.SetModifier(EnvironmentParams.TWeather.SNOW);
    // Weather intensity goes through SetIntensity, while wind intensity below uses
    // SetWindIntensity with the same TIntensity values plus NONE, which only the wind setter
    // receives here.
    lowIntensityAction = () => environmentService.SetIntensity(EnvironmentParams.TIntensity.LOW);
    moderateIntensityAction = () => environmentService.SetIntensity(EnvironmentParams.TIntensity.MODERATE);
    highIntensityAction = () => environmentService.SetIntensity(EnvironmentParams.TIntensity.HIGH);
    fogAction = () => environmentService.SetModifier(EnvironmentParams.TModifier.FOG);
    aquaplaningAction = () => environmentService.SetModifier(EnvironmentParams.TModifier.AQUAPLANING);
    oilAction = () => environmentService.SetModifier(EnvironmentParams.TModifier.OIL);
    asphaltAction = () => environmentService.SetModifier(EnvironmentParams.TModifier.DEGRADEDASPHALT);
    icyAdherentAction = () => environmentService.SetModifier(EnvironmentParams.TModifier.ICYADHERENCE);
    lowIntensityWindAction = () => environmentService.SetWindIntensity(EnvironmentParams.TIntensity.LOW);
    moderateIntensityWindAction = () => environmentService.SetWindIntensity(EnvironmentParams.TIntensity.MODERATE);
    highIntensityWindAction = () => environmentService.SetWindIntensity(EnvironmentParams.TIntensity.HIGH);
    noneIntensityWindAction = () => environmentService.SetWindIntensity(EnvironmentParams.TIntensity.NONE);
  }

  /// <summary>
  /// Readiness comes straight from the service, so this proxy keeps no readiness state of its own.
  /// </summary>
  protected override bool IsReady() => environmentService.IsServiceReady;

  /// <summary>
  /// Each ActionControl code is cast to int to match CheckInputAndDo's parameter, and stepping
  /// operations are passed as method groups of the service.
  /// </summary>
  protected override void Tick() {
    CheckInputAndDo((int) ActionControl.CHANGE_DAYTIME, environmentService.NextDaytime);
    CheckInputAndDo((int) ActionControl.CHANGE_WEATHER, environmentService.NextWeather);
    CheckInputAndDo((int) ActionControl.CHANGE_FOG_MODIFIER, fogAction);
    CheckInputAndDo((int) ActionControl.CHANGE_AQUAPLANING_MODIFIER, aquaplaningAction);
    CheckInputAndDo((int) ActionControl.CHANGE_OIL_MODIFIER, oilAction);
    CheckInputAndDo((int) ActionControl.CHANGE_DEGRADED_ASPHALT_MODIFIER, asphaltAction);
    CheckInputAndDo((int) ActionControl.CHANGE_ICY_ADHERENCE, icyAdherentAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_DUSK, duskAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_DAY, dayAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_DAWN, dawnAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_NIGHT, nightAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_SUNNY, sunnyAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_CLOUDY, cloudyAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_RAINY, rainyAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_ICY, icyAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_HAIL, hailAction);
    CheckInputAndDo((int) ActionControl.TOGGLE_SNOW, snowAction);
    CheckInputAndDo((int) ActionControl.SET_LOW_INTENSITY, lowIntensityAction);
    CheckInputAndDo((int) ActionControl.SET_MODERATE_INTENSITY, moderateIntensityAction);
    CheckInputAndDo((int) ActionControl.SET_HIGH_INTENSITY, highIntensityAction);
    // Up and down move the weather intensity relative to its current level, unlike the three SET_
    // codes above, which pick a fixed level.
    CheckInputAndDo((int) ActionControl.WEATHER_INTENSITY_UP, environmentService.UpIntensity);
    CheckInputAndDo((int) ActionControl.WEATHER_INTENSITY_DOWN, environmentService.DownIntensity);
    CheckInputAndDo((int) ActionControl.SET_HIGH_WIND, highIntensityWindAction);
    CheckInputAndDo((int) ActionControl.SET_MODERATE_WIND, moderateIntensityWindAction);
    CheckInputAndDo((int) ActionControl.SET_LOW_WIND, lowIntensityWindAction);
    // SET_WITHOUT_WIND is the only code mapped to TIntensity.NONE.
    CheckInputAndDo((int) ActionControl.SET_WITHOUT_WIND, noneIntensityWindAction);
    CheckInputAndDo((int) ActionControl.WIND_INTENSITY_UP, environmentService.UpWindIntensity);
    CheckInputAndDo((int) ActionControl.WIND_INTENSITY_DOWN, environmentService.DownWindIntensity);
  }
}
