/*
 * Records the state of the snowplow's child particle systems. Each HasToRecord call reads every
 * system into a fresh snapshot and reports whether it differs from the last written one. DoRecord
 * then writes that snapshot and makes it the new baseline, so DoRecord relies on HasToRecord
 * having run just before it. WriteDefaultData writes the system count as a short for the player.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplaySnowplowParticleSystemRecorder : ReplayBaseRecorder {
      private ReplayMultipleParticleSystemsData status;
      private ReplayMultipleParticleSystemsData currentStatus;

      private ParticleSystem[] particles;

      public override RecorderID ID {
         get { return RecorderID.SNOW_PARTICLE_SYSTEM; }
      }

      protected override void Init() {
         particles = GetComponentsInChildren<ParticleSystem>();
         // The first snapshot is only a baseline. A frame is written once a later reading differs
         // from it.
         status = GetCurrentStatus();
         currentStatus = status;
      }

      protected override void WriteDefaultData() {
         Writer.Write((short)particles.Length);
      }

      protected override void DoRecord() {
         status = currentStatus;
         status.Write(Writer);
      }

      protected override bool HasToRecord() {
         currentStatus = GetCurrentStatus();
         return !currentStatus.Equals(status);
      }

      private ReplayMultipleParticleSystemsData GetCurrentStatus() {
         List<ReplayParticleSystemData> particleSystemDatas = new List<ReplayParticleSystemData>();

         for (int i = 0; i < particles.Length; i++) {
            // Per system, the snapshot holds the emission flag, lifetime multiplier, playing
            // state, start alpha, constant start speed and size, and shared material name.
            particleSystemDatas.Add(new ReplayParticleSystemData(particles[i].emission.enabled,
               particles[i].main.startLifetimeMultiplier, particles[i].isPlaying, particles[i].main.startColor.color.a,
               particles[i].main.startSpeed.constant, particles[i].main.startSize.constant, particles[i].GetComponent<Renderer>().sharedMaterial.name, true));
         }

         return new ReplayMultipleParticleSystemsData(particleSystemDatas, true);
      }

      public override bool ShouldAddRecorder() {
         ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
         SnowPlowDescriptor snowPlowDescriptor = GetComponent<SnowPlowDescriptor>();

         // Only the first child particle system is checked for an environment configuration.
         return ObjectUtil.IsNotNull(particleSystem) && ObjectUtil.IsNotNull(particleSystem.GetComponent<ParticleSystemEnvironmentConfiguration>()) &&
         ObjectUtil.IsNotNull(snowPlowDescriptor);
      }

      public override void DefaultConfiguration() {
         base.DefaultConfiguration();

         Rate = 3;
      }
   }
}
