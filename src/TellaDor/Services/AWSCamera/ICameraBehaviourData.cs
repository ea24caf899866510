/*
 * Contract for camera behaviour settings: id, behaviour kind, pivot type, target, pivot, and a
 * copy operation.
 */
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    public interface ICameraBehaviourData
    {
        string ID { get; set; }
        CAMERA_BEHAVIOUR Behaviour { get; set; }
        PIVOT_TYPE PivotType { get; set; }
        GameObject Target { get; set; }
        Pivot Pivot { get; set; }

        ICameraBehaviourData Copy();
    }
}
