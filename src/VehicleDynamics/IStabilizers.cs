/*
 * Left and right stabilizers, each with a position vector, position ratio, input getter and
 * setter, plus one shared motion query.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IStabilizers
    {
        Vector3 LeftPosition { get; }
        Vector3 RightPosition { get; }

        float LeftPositionRatio { get; }
        float RightPositionRatio { get; }

        float LefttInput { get; }
        float RightInput { get; }

        void SetLeftInput(float input);
        void SetRightInput(float input);

        bool IsMoving();
    }
}
