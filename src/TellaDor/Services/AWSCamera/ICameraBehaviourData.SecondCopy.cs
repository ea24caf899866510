/*
 * Holds one camera behaviour's settings: an id, the behaviour kind, a target object and pivot
 * data. Copy returns another ICameraBehaviourData.
 */
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    public interface ICameraBehaviourData
    {
        string ID { get; set; }
        CAMERA_BEHAVIOUR Behaviour { get; set; }
        GameObject Target { get; set; }
        PIVOT_TYPE PivotType { get; set; }
        Pivot Pivot { get; set; }

        ICameraBehaviourData Copy();
    }
}
