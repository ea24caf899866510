/*
 * A serializable pair that links a UI Selectable to a TWeather value from
 * EnvironmentService.EnvironmentParams, with both fields serialized by Unity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    [System.Serializable]
    public struct EnvironmentSelectable
    {
        [SerializeField]
        public Selectable component;
        [SerializeField]
        public TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather weather;
    }
}
