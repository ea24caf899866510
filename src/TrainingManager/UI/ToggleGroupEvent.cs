/*
 * A serializable UnityEvent that passes a ToggleGroupController to listeners wired in the
 * inspector.
 */
using TrainingManager.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    [Serializable]
    public class ToggleGroupEvent : UnityEngine.Events.UnityEvent<ToggleGroupController> { }
}
