/// <summary>
/// Three tiredness levels; NONE is zero and so the default value.
/// </summary>
public enum TirednessLevel {
    NONE,
    MEDIUM,
    HIGH
}
