/*
 * Plays a looping fork-movement sound on the main vehicle while its fork moves, and stops it once
 * the fork halts. The sound is picked by the fork's current movement direction. InitManager
 * fetches the fork component and fills the movement-to-event table. UpdateManager polls the fork
 * on each tick, and FinalizeManager stops the sound and drops the table.
 */
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class ForkAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IContextService context;

        private IFork forklift;
        private PlayingAudioId forkAudio;

        protected override void InitManager()
        {
            // The fork is read directly at init, so the main vehicle must already exist when
            // InitManager runs; this manager subscribes to no vehicle-ready callback.
            forklift = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFork>();
            InitDictionary();
        }

        private void InitDictionary()
        {
            movementToAudio.Add(Movement.DOWN, AudioConstants.Event.Fork_Movement_DOWN);
            movementToAudio.Add(Movement.UP, AudioConstants.Event.Fork_Movement_UP);
            movementToAudio.Add(Movement.L, AudioConstants.Event.Fork_Movement_L);
            movementToAudio.Add(Movement.R, AudioConstants.Event.Fork_Movement_R);
            movementToAudio.Add(Movement.PITCH_DOWN, AudioConstants.Event.Fork_Movement_Pitch_UP);
            movementToAudio.Add(Movement.PITCH_UP, AudioConstants.Event.Fork_Movement_Pitch_DOWN);
        }
        /// <summary>
        /// Keyed by Movement; a movement with no entry makes the indexer lookup in UpdateManager
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<Movement, AudioID> movementToAudio = new Dictionary<Movement, AudioID>();

        protected override void UpdateManager()
        {
            if(forklift.IsMoving())
            {
                // A sound starts only when none is held, so the direction is fixed when movement
                // begins; changing direction while still moving keeps the first sound until the
                // fork stops.
                if (forkAudio.IsNull())
                {
                    forkAudio = PlayEvent(movementToAudio[forklift.GetMovement()], vehicleService.MainVehicle.Model3D);
                }
            }
            else
            {
                StopEvent(ref forkAudio);
            }
        }
        
        protected override void FinalizeManager()
        {
            StopEvent(ref forkAudio);
            // After the table is cleared and nulled, UpdateManager must not run again for this
            // instance.
            movementToAudio.Clear();
            movementToAudio = null;
        }
    }
}
