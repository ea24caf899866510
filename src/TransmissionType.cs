using System;

/// <summary>
/// Enum of gearbox.
/// </summary>
public enum TransmissionType {
    /// <summary>
    /// MANUAL is zero, making it the default when nothing is set.
    /// </summary>
    MANUAL,
    AUTOMATIC
}
