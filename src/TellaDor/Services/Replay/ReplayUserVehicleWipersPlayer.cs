/*
 * Replays the user vehicle's wiper animation. Each recorded frame holds a speed and a playing
 * flag, which go onto an Animator's speed and its "Animate" bool. The vehicle is found on the
 * first Play by the ID read from the header.
 */
using System;
using System.IO;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayUserVehicleWipersPlayer : ReplayBasePlayer<ReplayAnimatorData> {

		ReplayAnimatorData lastStatus = new ReplayAnimatorData();
		Animator _animator;

		[Inject]
		ISceneReplayService replayService;

		GameObject vehicle;
		int vehicleId;

		#region implemented abstract members of ReplayBasePlayer

		public override void InitPlayer () {
			_animator = GetComponent<Animator> ();

		}

		public override void LoadDefaultData (BinaryReader reader) {
			// Reads the InstanceID that ReplayUserVehicleWipersRecorder writes once the lights
			// controller is ready.
			vehicleId = reader.ReadInt32 ();
		}

		public override void Play (int index) {
			// Resolved on the first Play, so LoadDefaultData must have run before it. The
			// vehicle's Animator then replaces the one found in InitPlayer.
			if (ObjectUtil.IsNull (vehicle)) {
				vehicle = replayService.GetReplayObjectById (vehicleId);
				_animator = vehicle.GetComponent<Animator> ();
			}

			ReplayAnimatorData currValue = RecordData.Get (index);

			// Values reach the Animator only when the frame differs from the last one applied, so
			// an unchanged state is not reapplied every tick.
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
