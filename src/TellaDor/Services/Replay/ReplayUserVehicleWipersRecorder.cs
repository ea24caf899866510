/*
 * Records the user vehicle's wiper animation as the Animator speed plus whether the "Wipers" layer
 * is in a state named "Wipers". The recorder starts NotReady. Its header, the vehicle's registry
 * InstanceID, is written only once the injected lights controller reports ready, either at Init or
 * later through OnReady; Status then becomes Ready. After that, a frame is written on the first
 * frame or whenever speed or the playing state changes.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay {
	public class ReplayUserVehicleWipersRecorder : ReplayBaseRecorder {

		[Inject]
		IVehicleLightsController _vehicleLights;


		ReplayAnimatorData data;
		ReplayAnimatorData currentData;
		Animator _animator;
		public override RecorderID ID { get { return RecorderID.USERVEHICLE_WIPERS; } }

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			// Set first so the recorder stays NotReady until DefaultData has written the ID
			// header.
			Status = RecordStatus.NotReady;
			_animator = GetComponent<Animator> ();
			data = CurrentStatus ();
			currentData = CurrentStatus ();

			if (_vehicleLights.IsReady) {
				DefaultData ();
			} else {
				_vehicleLights.OnReady += OnVehicleLightsReady;
			}
		}
			
		ReplayAnimatorData CurrentStatus ()	{
			if (_animator != null) {
				return new ReplayAnimatorData (_animator.speed, _animator.GetCurrentAnimatorStateInfo (_animator.GetLayerIndex("Wipers")).IsName ("Wipers"));
			}
			// Without an Animator, the state is recorded as stopped at speed zero.
			return new ReplayAnimatorData (0f, false);
		}
			
		void OnVehicleLightsReady () {
			// Unsubscribes itself, so this handler writes the header once.
			_vehicleLights.OnReady -= OnVehicleLightsReady;
			DefaultData ();
		}

		void DefaultData () {
			if (ObjectUtil.IsNotNull (_vehicleLights)) {
				_vehicleLights.OnReady -= DefaultData;
			}
			int id = GetComponent<RegistrableIdentity> ().InstanceID;
			// The ID is written before any frame. ReplayUserVehicleWipersPlayer.LoadDefaultData
			// reads it back with ReadInt32.
			Writer.Write (id);
			Status = RecordStatus.Ready;
		}

		protected override void DoRecord () {
			data = currentData;
			data.Write (Writer);
		}

		protected override bool HasToRecord ()	{
			currentData = CurrentStatus ();
			// Velocity uses exact float equality, so any speed change, however small, triggers a
			// write.
			return !data.IsPlaying.Equals (currentData.IsPlaying)  || !data.Velocity.Equals (currentData.Velocity)  || FirstFrame;
		}
			
		public override bool ShouldAddRecorder () {
			return ObjectUtil.IsNotNull (GetComponent<WiperDescriptor> ());
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 6;
			MemoryReservationInKiloBytes = 500;
		}

		/// <summary>
		/// Empty because the header is written by DefaultData once the lights controller is ready.
		/// </summary>
		protected override void WriteDefaultData () {}
	}
}
