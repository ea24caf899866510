/// <summary>
/// Interactive state, with SHUTDOWN first so it is the default value.
/// </summary>
public enum Status {
    SHUTDOWN,
    NORMAL,
    HOVER,
    CLICKED
}
