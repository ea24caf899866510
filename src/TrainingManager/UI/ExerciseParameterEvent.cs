/*
 * A serializable UnityEvent that passes an ExerciseParamValue and a bool to listeners wired in the
 * inspector.
 */
using System;
using UnityEngine.Events;
using TellaDor.Configuration;

namespace TrainingManager.UI
{
    [Serializable]
    public class ExerciseParameterEvent : UnityEvent<ExerciseParamValue, bool> { }

}
