/*
 * Sets and reads a front bucket input, and reports its position, Unity rotation, open and close
 * pedal values, and whether opening works.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorOpenableBucket
    {
        void SetFrontBucketInput(float input);
        float GetFrontBucketInput();
        float FrontBucketPosition { get; }
        float GetOpenBucketPedal();
        float GetCloseBucketPedal();
        Quaternion FrontBucketLocalRotation { get; }
        bool IsBucketOpeningWorking();
    }
}
