/*
 * A serializable UnityEvent that passes an AdvancedVehicleConfig to listeners wired in the
 * inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    [Serializable]
    public class AdvancedConfigEvent : UnityEvent<AdvancedVehicleConfig> { }
}
