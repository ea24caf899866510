/*
 * Supplies a position and facing, as forward and up vectors, for perception checks.
 */
using UnityEngine;
using MovementEffects;



namespace Perception.Awareness {
    public interface IAwareness
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Up { get; }
    }


}
