/*
 * Environment bridge contract: Initialize takes configuration parameters and a transform. Apply
 * accepts a full override, a daytime, or a weather with an intensity. IsBridgeReady and
 * OnBridgeReady report readiness, SetActive switches the bridge on or off, and Dispose releases
 * it.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentBridgeManager
    {
        bool IsBridgeReady { get; }

        event Action OnBridgeReady;

        void Initialize(EnvironmentConfigurationParams environmentService, Transform transform);
        void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);
        void Apply(EnvironmentParams.TDaytime daytime);
        void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity);

        void SetActive(bool isOn);

        void Dispose();
    }
}
