/*
 * Applies optional timing and physics values from configuration to Unity's Time and Physics
 * settings, then reports itself initialized within the same call. Any key that is absent leaves
 * the engine's current value as it was.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class PhysicsStepPlugin : BaseOrchestratorPlugin, IPhysicsStepPlugin
    {
        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            // The text is set on the shared HUD message but is not shown from here.
            progressMessage.message = "Initializing TimeStep plugin";

            if (globalConfiguration.TryGetValue("Configuration_FixedTimeStep", out float fixedTimeStep))
            {
                Time.fixedDeltaTime = fixedTimeStep;
            }

            if (globalConfiguration.TryGetValue("Configuration_MaximumAllowedTimeStep", out float timestep))
            {
                Time.maximumDeltaTime = timestep;
            }

            if (globalConfiguration.TryGetValue("Configuration_DefaultSolverIterations", out int simulationIterations))
            {
                Physics.defaultSolverIterations = simulationIterations;
            }

            if (globalConfiguration.TryGetValue("Configuration_DefaultSolverIterationsVelocity", out int velocityIterations))
            {
                Physics.defaultSolverVelocityIterations = velocityIterations;
            }

            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
