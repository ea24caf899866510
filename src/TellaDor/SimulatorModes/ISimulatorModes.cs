/*
 * Lists simulator modes and declares a holder of the installation mode and the current mode, with
 * a check for each mode except Editor.
 */
using UnityEngine;

namespace TellaDor.SimulatorModes
{
    public enum Mode
    {
        Simulation,
        Instructor,
        Replay,
        TestScene,
        TrainingManager,
        Editor
    }

    public interface ISimulatorModes
    {
        Mode InstallationMode { get; set; }

        Mode Mode { get; set; }

        bool IsSimulationMode();

        bool IsInstructorMode();

        bool IsReplayMode();

        bool IsTestSceneMode();

        bool IsTrainingManagerMode();        
    }
}
