using UnityEngine;

public class Vector3RangeAttribute: PropertyAttribute {
    public readonly float minLimit;
    public readonly float maxLimit;
    public readonly float xLimit;
    public readonly float yLimit;
    public readonly float zLimit;
    /// <summary>
    /// Tells which set of fields holds the limits. The set not used by the chosen constructor stays
    /// at zero.
    /// </summary>
    public readonly bool hasIndividualRanges = false;

    // Attribute used to make a float or int variable in a script be restricted to a specific range for every axis.
    public Vector3RangeAttribute(float minLimit, float maxLimit) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        hasIndividualRanges = false;
    }

    // Attribute used to make a float or int variable in a script be restricted to a specific range per axis.
    public Vector3RangeAttribute(float xLimit, float yLimit, float zLimit) {
        this.xLimit = xLimit;
        this.yLimit = yLimit;
        this.zLimit = zLimit;
        hasIndividualRanges = true;
    }
}
