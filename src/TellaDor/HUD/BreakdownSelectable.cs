/*
 * A serializable pair that links a UI Selectable to a Breakdown.Id, with both fields marked for
 * Unity's serializer.
 */
using Breakdown = VehicleDynamics.Breakdown;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    using VehicleDynamics;

    [System.Serializable]
    public struct BreakdownSelectable
    {
        [SerializeField]
        public Selectable component;
        [SerializeField]
        public Breakdown.Id id;
    }
}
