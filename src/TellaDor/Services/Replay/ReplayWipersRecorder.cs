/*
 * Records wiper animation from VehicleWipersDescriptor.WiperAnimator as speed plus whether the
 * "Wipers" layer is in a state named "Wipers". The recorder starts NotReady, and writes the
 * vehicle's registry InstanceID as its header once the injected lights controller is ready; Status
 * then becomes Ready. A frame is written on the first frame or whenever speed or the playing state
 * changes.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay {
	public class ReplayWipersRecorder : ReplayBaseRecorder {

		[Inject]
		IVehicleLightsController _vehicleLights;


		ReplayAnimatorData data;
		ReplayAnimatorData currentData;
		Animator _animator;
		public override RecorderID ID { get { return RecorderID.WIPERS; } }

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			// Set first so the recorder stays NotReady until DefaultData has written the ID
			// header.
			Status = RecordStatus.NotReady;
			_animator = GetComponent<VehicleWipersDescriptor> ().WiperAnimator;
			data = CurrentStatus ();
			currentData = CurrentStatus ();

			if (_vehicleLights.IsReady) {
				DefaultData ();
			} else {
				_vehicleLights.OnReady += OnVehicleLightsReady;
			}
		}

		/// <summary>
		/// Empty because the header is written by DefaultData once the lights controller is ready.
		/// </summary>
		protected override void WriteDefaultData () {}
			
		ReplayAnimatorData CurrentStatus ()	{
			return new ReplayAnimatorData (_animator.speed, _animator.GetCurrentAnimatorStateInfo (_animator.GetLayerIndex("Wipers")).IsName ("Wipers"));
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
			// Written before any frame. ReplayWipersPlayer.LoadDefaultData reads it back with
			// ReadInt32.
			Writer.Write (id);
			Status = RecordStatus.Ready;
		}

		protected override void DoRecord () {
			data = currentData;
			data.Write (Writer);
		}

		protected override bool HasToRecord ()	{
			currentData = CurrentStatus ();
			// Velocity uses exact float equality, so any speed change triggers a write, and
			// FirstFrame forces the first one.
			return !data.IsPlaying.Equals (currentData.IsPlaying)  || !data.Velocity.Equals (currentData.Velocity)  || FirstFrame;
		}
			
		public override bool ShouldAddRecorder () {
			return ObjectUtil.IsNotNull (GetComponent<VehicleWipersDescriptor> ());
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 6;
			MemoryReservationInKiloBytes = 500;
		}
	}
}
