using System;



/// <summary>
/// Enum with the simulator states.
/// </summary>
public enum SimulatorStatus {
    /// <summary>
    /// MainMenu is zero, so an unset status reads as MainMenu.
    /// </summary>
    MainMenu,
    ExerciseMenu,
    ConfirmationMenu,
    Simulation
}
