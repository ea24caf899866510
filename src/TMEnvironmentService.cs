/*
 * Overrides the base environment service's context step so the environment override always starts
 * as DAY, SUNNY, intensity NONE, wind intensity NONE and wind from NORTH.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services;

public class TMEnvironmentService : TellaDor.Services.EnvironmentService.EnvironmentService
{
    protected override void SetContextVariables()
    {
       
        // Each value is parsed from its enum member name when the method runs, so a renamed or
        // removed member throws ArgumentException here instead of failing to compile.
        _environmentConfigurationOverride.CurrentDaytime = (EnvironmentParams.TDaytime)Enum.Parse(typeof(EnvironmentParams.TDaytime), "DAY");
        _environmentConfigurationOverride.CurrentWeather = (EnvironmentParams.TWeather)Enum.Parse(typeof(EnvironmentParams.TWeather), "SUNNY");
        _environmentConfigurationOverride.CurrentIntensity = (EnvironmentParams.TIntensity)Enum.Parse(typeof(EnvironmentParams.TIntensity), "NONE");
        _environmentConfigurationOverride.CurrentIntensityWind = (EnvironmentParams.TIntensity)Enum.Parse(typeof(EnvironmentParams.TIntensity), "NONE");
        _environmentConfigurationOverride.CurrentDirectionWind = (EnvironmentParams.TDirection)Enum.Parse(typeof(EnvironmentParams.TDirection), "NORTH");
    }
}
