namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// The run mode of the simulator. GlobalInstaller creates it at startup with both modes set to
    /// the mode of the installation; Mode may change later (e.g. to Replay) while InstallationMode
    /// stays as installed.
    /// </summary>
    public class SimulatorModes : ISimulatorModes
    {
        public Mode InstallationMode { get; set; }

        public Mode Mode { get; set; }

        public bool IsSimulationMode()
        {
            return Mode == Mode.Simulation;
        }

        public bool IsInstructorMode()
        {
            return Mode == Mode.Instructor;
        }

        public bool IsReplayMode()
        {
            return Mode == Mode.Replay;
        }

        public bool IsTestSceneMode()
        {
            return Mode == Mode.TestScene;
        }

        public bool IsTrainingManagerMode()
        {
            return Mode == Mode.TrainingManager;
        }
    }

    /// <summary>
    /// The machine modes by their <see cref="Mode"/> value.
    /// </summary>
    public static class MachineModes
    {
        public const Mode Simulation = Mode.Simulation;
    }
}
