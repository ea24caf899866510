/*
 * Settings for an arrow's animation: the size and rate of its vertical bob, its yaw spin rate, and
 * its clearance above the vehicle roof at the lowest point of the bob.
 */
using System;
using UnityEngine;

namespace RouteCreator
{
    [Serializable]
    public class ArrowAnimationSettings
    {
        [Tooltip("In meters. Whole movement range, half to each size. Set to 1 means 0.5 up and 0.5 down occilation so that the whole is 1")]
        public float vertWholeMeterRange;
        [Tooltip("Complete oscilations per second")]
        public float occPerSec;
        [Tooltip("Revolutions per second")]
        public float yawRevsPerSec;
        [Tooltip("This is the distance from the vehicle's roof to the arrow button when the arrow is at the lowest point in the occilation")]
        public float vehicleRoofMargin;
    }
}
