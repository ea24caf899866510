using UnityEngine;

/// <summary>
/// Stores the limits only. Nothing here clamps a value.
/// </summary>
public class Vector2RangeAttribute : PropertyAttribute {
    public readonly float minLimit;
    public readonly float maxLimit;
    public bool isMinMaxInverted;

    // Attribute used to make a Vector2 variable in a script be restricted to a specific range.
    public Vector2RangeAttribute(float minLimit, float maxLimit) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        isMinMaxInverted = false;
    }

    // Attribute used to make a Vector2 variable in a script be restricted to a specific range.
    public Vector2RangeAttribute(float minLimit, float maxLimit, bool isMinMaxInverted) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        this.isMinMaxInverted = isMinMaxInverted;
    }
}
