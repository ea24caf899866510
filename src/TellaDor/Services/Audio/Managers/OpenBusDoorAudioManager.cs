/*
 * Plays bus door open and close sounds and sets a door state from data-bus changes for the front
 * and back doors, and rings a stop bell from either stop-request button. Each door keeps its own
 * open flag and toggles it on every change, so the sound follows the toggle rather than the value
 * in the bus object. The first notification per door is ignored. After a door sound, a 2.5 s
 * coroutine lock holds further changes, and a change that arrives during the lock is remembered
 * and played when the lock ends.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class OpenBusDoorAudioManager : BaseAudioManager
    {
        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;
        [Inject]
        private IDataBusService databus;
        [Inject]
        private IInputService inputService;

        private PlayingAudioId stopRequest;

        /// <summary>
        /// Open flag for the front door; the fields ending in 2 mirror these for the back doors.
        /// </summary>
        private bool open;
        private bool open2;
        /// <summary>
        /// Stays false until the first change notification for that door, which is swallowed
        /// without sound.
        /// </summary>
        private bool initialized1;
        private bool initialized2;
        private bool locked;
        private bool locked2;
        /// <summary>
        /// Set when a change arrives during the lock; several such changes collapse into a single
        /// toggle.
        /// </summary>
        private bool wannaPlay;
        private bool wannaPlay2;

        private Coroutine co1;
        private Coroutine co2;

        protected override void InitManager()
        {
            // Everything, including the input subscriptions and the initial closed state, depends
            // on the data bus being present.
            if (databus.IsNotNull()) {
                databus.SubscribeOnChangeValue(DataBusKey.BusFrontDoor, OpeningMainDoor);
                databus.SubscribeOnChangeValue(DataBusKey.BusBackDoors, OpeningSecondaryDoor);
                inputService.SubscribeButtonPressed(StopRequest, (int)CustomInputTags.SolicitarParada);
                inputService.SubscribeButtonPressed(StopRequest, (int)CustomInputTags.SolicitarParadaAlt);

                // The initial state is closed, matching the open flags, which start false.
                globalAudioService.SetState(AudioConstants.State.Door_Bus_Close);
            }
        }

        private void OpeningMainDoor(DataBusObject dataBusObject)
        {
            if (!initialized1)
            {
                initialized1 = true;
                return;
            }

            if (!locked)
            {
                // Toggles the local flag; the value carried by the bus object is not read.
                open = !open;
                globalAudioService.PlayEvent(
                    open ? AudioConstants.Event.Bus_Open_Door : AudioConstants.Event.Bus_Close_Door,
                    vehicleService.MainVehicle.Model3D);
                globalAudioService.SetState(open ? AudioConstants.State.Door_Bus_Open : AudioConstants.State.Door_Bus_Close);
                // The lock starts after the sound, so changes within the next 2.5 s are deferred.
                co1 = StartCoroutine(Co_Lock());
            }
            else
            {
                wannaPlay = true;
            }
        }

        private void OpeningSecondaryDoor(DataBusObject dataBusObject)
        {
            if (!initialized2)
            {
                initialized2 = true;
                return;
            }

            if (!locked2)
            {
                open2 = !open2;
                globalAudioService.PlayEvent(
                    open2 ? AudioConstants.Event.Bus_Open_Door : AudioConstants.Event.Bus_Close_Door,
                    vehicleService.MainVehicle.Model3D);
                globalAudioService.SetState(open2 ? AudioConstants.State.Door_Bus_Open : AudioConstants.State.Door_Bus_Close);

                co2 = StartCoroutine(Co_Lock2());
            }
            else
            {
                wannaPlay2 = true;
            }
        }

        private IEnumerator Co_Lock()
        {
            locked = true;
            yield return new WaitForSeconds(2.5f);
            locked = false;
            // A deferred change toggles once, plays its sound and starts a new 2.5 s lock window.
            if (wannaPlay)
            {
                open = !open;
                globalAudioService.PlayEvent(
                    open ? AudioConstants.Event.Bus_Open_Door : AudioConstants.Event.Bus_Close_Door,
                    vehicleService.MainVehicle.Model3D);
                globalAudioService.SetState(open ? AudioConstants.State.Door_Bus_Open : AudioConstants.State.Door_Bus_Close);
                wannaPlay = false;
                // co1 holds the coroutine started from OpeningMainDoor; the lock restarted on the
                // next line is not stored in co1.
                StopCoroutine(co1);
                StartCoroutine(Co_Lock());
            }
            wannaPlay = false;
        }

        private IEnumerator Co_Lock2()
        {
            locked2 = true;
            yield return new WaitForSeconds(2.5f);
            locked2 = false;
            if (wannaPlay2)
            {
                open2 = !open2;
                globalAudioService.PlayEvent(
                    open2 ? AudioConstants.Event.Bus_Open_Door : AudioConstants.Event.Bus_Close_Door,
                    vehicleService.MainVehicle.Model3D);
                globalAudioService.SetState(open2 ? AudioConstants.State.Door_Bus_Open : AudioConstants.State.Door_Bus_Close);
                wannaPlay2 = false;
                StopCoroutine(co2);
                StartCoroutine(Co_Lock2());
            }
            wannaPlay2 = false;
        }

        private void StopRequest(InputEventData obj)
        {
            // Each press starts a new bell and overwrites the stored handle.
            stopRequest = PlayEvent(AudioConstants.Event.Bus_Stop_Bell, vehicleService.MainVehicle.Model3D);
        }

        protected override void FinalizeManager()
        {
            inputService.UnsubscribeButtonPressed(StopRequest, (int)CustomInputTags.SolicitarParada);
            inputService.UnsubscribeButtonPressed(StopRequest, (int)CustomInputTags.SolicitarParadaAlt);

            base.FinalizeManager();
        }
    }
}
