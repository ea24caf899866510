/*
 * Replays wiper animation on the Animator that VehicleWipersDescriptor.WiperAnimator exposes. The
 * speed and playing flag of each frame go onto its speed and its "Animate" bool. The vehicle is
 * found on the first Play by the ID read from the header.
 */
using System;
using System.IO;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayWipersPlayer : ReplayBasePlayer<ReplayAnimatorData> {

		ReplayAnimatorData lastStatus = new ReplayAnimatorData();
		Animator _animator;

		[Inject]
		ISceneReplayService replayService;

		GameObject vehicle;
		int vehicleId;

		#region implemented abstract members of ReplayBasePlayer

		public override void InitPlayer () {
			_animator = GetComponent<VehicleWipersDescriptor> ().WiperAnimator;
		}

		public override void LoadDefaultData (BinaryReader reader) {
			// Reads the InstanceID that ReplayWipersRecorder writes once the lights controller is
			// ready.
			vehicleId = reader.ReadInt32 ();
		}

		public override void Play (int index) {
			if (ObjectUtil.IsNull (vehicle)) {
				// Resolved on the first Play from the ID read in LoadDefaultData. The vehicle's
				// WiperAnimator then replaces the one found in InitPlayer.
				vehicle = replayService.GetReplayObjectById (vehicleId);
				_animator = vehicle.GetComponent<VehicleWipersDescriptor> ().WiperAnimator;
			}

			ReplayAnimatorData currValue = RecordData.Get (index);

			// Values reach the Animator only when the frame differs from the last one applied.
			if (!lastStatus.Equals (currValue)) {
				lastStatus = currValue;
				SetLocalAnimator (currValue.Velocity, currValue.IsPlaying);
			}
		}

		void SetLocalAnimator(float speed, bool isPlaying) {
			_animator.speed = speed;
			_animator.SetBool ("Animate", isPlaying);
		}

		protected override void DoDestroy () {}

		#endregion
	}
}
