/*
 * Replays a traffic vehicle's dust particle state. InitPlayer creates a SmkVehicleGraphicsCreator,
 * initializes it in instructor mode, and then takes the descriptor's DustParticleClone. Play sets
 * emission, start lifetime and active state only when the frame's record differs from the last one
 * applied.
 */
using System.IO;
using TellaDor.MyCrosstales;
using UnityEngine;
using TellaDor;
using TellaDor.Services.Replay.DataTypes;
using Traffic.scripts;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficVehicleParticlesPlayer : ReplayBasePlayer<ReplayTrafficVehicleParticle>
	{
		private ParticleSystem particles;
		private SmkVehicleGraphicsCreator _creator;

		/// <summary>
		/// Starts as a default record, so the first frame is applied unless it Equals this default.
		/// </summary>
		private ReplayTrafficVehicleParticle lastStatus = new ReplayTrafficVehicleParticle();

		public override void InitPlayer()
		{
			_creator = DescriptorCreators<SMKTrafficVehicleGraphicsDescriptor, SmkVehicleGraphicsCreator>.Create(gameObject);
			_creator.InitializeCreator(SimulatorModes.Mode.Instructor);
			particles = GetComponent<SMKTrafficVehicleGraphicsDescriptor>().DustParticleClone;
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
		
		}

		public override void Play(int index)
		{
			ReplayTrafficVehicleParticle newStatus = RecordData.Get(index);
			// Repeated identical records are skipped, so particles are not reset on every frame.
			if (lastStatus.Equals(newStatus))
				return;
			lastStatus = newStatus;
			var em = particles.emission;
			em.enabled = newStatus.EmissionEnabled;
			particles.startLifetime = newStatus.StartLifeTime;
			particles.gameObject.SetActive(newStatus.GoEnabled);
		}
	}
}
