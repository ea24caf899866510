/*
 * Exposes a blade's state as read-only values: turn input, percentage, speed and position, range,
 * affected area and height, removal rate, snow removed so far, throwing distance, and Unity local
 * bounds and limit position.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IBlade
    {
        float TurnInput { get; }
        float TurnPercentage { get; }
        float TurnSpeed { get; }
        float Turn { get; }
        float TurnFromMinimum { get; }
        float Range { get; }
        float AffectedArea { get; }
        float AffectedHeight { get; }
        float RemovingRate { get; }
        float SnowRemovedAccumulated { get; }
        float ThrowingDistance { get; }
        Bounds LocalBounds { get; }
        Vector3 LimitPosition { get; }
    }
}
