/*
 * Declares the delegate signatures for environment notifications: a whole configuration, an event
 * or modifier toggled with an enabled flag, a daytime, weather or intensity value, and a
 * parameterless validation callback.
 */
using System;

namespace TellaDor.Services.EnvironmentService
{
    public delegate void EnvironmentConfig(IEnvironmentConfiguration environmentConfiguration);
    public delegate void EnvironmentEventDelegate(IEnvironmentEvent environmentEvent, bool isEnabled);
    public delegate void Daytime(EnvironmentParams.TDaytime value);
    public delegate void Weather(EnvironmentParams.TWeather value);
    public delegate void Intensity(EnvironmentParams.TIntensity value);
    public delegate void EnvModifier(EnvironmentParams.TModifier value, bool isenabled);
    /// <summary>
    /// ModifierChange is marked Obsolete, so every use compiles with a warning; IEnvironmentService
    /// still declares two events of this type.
    /// </summary>
    [Obsolete]
    public delegate void ModifierChange(IModifierEnvironment environmentModifier);

    public delegate void ModifierValidate();




}
