/*
 * Names the update phase a routine runs in: Update, FixedUpdate, LateUpdate or SlowUpdate.
 */
using UnityEngine;
using Core;

namespace MovementEffects
{
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate
    }
}
