/*
 * Declares read-write access to one route node's settings: its ids, position, lights, backwards
 * flag, speed limits, acceleration, braking, and its passive and render-path flags. GetSettings
 * returns them all as one FreeRouteNode.Settings value.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface INodeSettingsAccesible
    {
        int Id { get; set; }
        int BelongingRouteId { get; set; }
        Vector3 NodePos { get; set; }
        bool Lights { get; set; }
        bool Backwards { get; set; }
        bool ForceVehicleSpeed { get; set; }
        float MaxSpeed { get; set; }
        float AccelerationInms2 { get; set; }
        float BrakeIntensity { get; set; }
        bool IsPasiveNode { get; set; }
        bool IsPartOfLineRenderPath { get; set; }

        FreeRouteNode.Settings GetSettings { get; }
    }
}
