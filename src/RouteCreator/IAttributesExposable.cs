/*
 * Declares what a route asset exposes: its Unity transform, game object, rotation, animator,
 * lights flag, mesh extents, travelled distance and asset type. The is-flags, distance and type
 * are get-only, so callers can only read them through this interface.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface IAttributesExposable
    {
        Transform transform { get; set; }
        Vector3 eulerAngles { get; set; }
        GameObject gameObject { get; }
        bool isPedestrian { get; }
        bool isVehicle { get; }
        bool isBall { get; }
        bool isBicycle { get; }
        Animator animator { get; set; }
        bool lights { get; set; }
        float distanceTraveled { get; }
        AssetType type { get; }
        Vector3 meshExtents { get; set; }
    }
}
