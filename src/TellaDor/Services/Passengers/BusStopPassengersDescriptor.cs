/*
 * Holds the inspector data for one bus stop: the shared place lists plus a direction transform, a
 * collider transform, two flags, hidden bounds and per-axis limit ranges with a margin, each limit
 * with a default.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class BusStopPassengersDescriptor : PassengersDescriptor
    {
        public Transform Direction;
        public Transform busStopCollider;

        public bool Checker;
        public bool RampRequired;

        [HideInInspector]
        public Bounds busStopBounds;
        public Vector2 xLimits = new Vector2(-5.0f, 5.0f);
        public Vector2 yLimits = new Vector2(0.0f, 2.0f);
        public Vector2 zLimits = new Vector2(-0.5f, 1.5f);
        public Vector3 marginBusStopArea = new Vector3(1.0f, 0.5f, 1.0f);
    }
}
