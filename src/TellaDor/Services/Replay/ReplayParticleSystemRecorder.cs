using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records emission, lifetime, playing state and whether the object is active for every particle
    /// system under this object, writing a frame only when one of them changes.
    /// </summary>
    public class ReplayParticleSystemRecorder : ReplayBaseRecorder
    {
        private ParticleSystem[] particles;
        private ReplayMultipleParticleSystemsData status;
        private ReplayMultipleParticleSystemsData currentStatus;

        public override RecorderID ID => RecorderID.PARTICLE_SYSTEM;

        protected override void Init()
        {
            // Inactive systems are included. The order found here is the index order the player
            // relies on.
            particles = GetComponentsInChildren<ParticleSystem>(true);
            status = GetCurrentStatus();
            // Both start equal, so the first write comes only from FirstFrame.
            currentStatus = status;
        }

        protected override void WriteDefaultData()
        {
            // The count is written as a short, which the player reads back with ReadInt16.
            Writer.Write((short)particles.Length);
        }

        protected override void DoRecord()
        {
            // This writes the state HasToRecord just read, so HasToRecord has to run before
            // DoRecord in each frame.
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return !currentStatus.Equals(status) || FirstFrame;
        }

        /// <summary>
        /// Snowplow and traffic vehicle particles have recorders of their own.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponentInChildren<ParticleSystem>(true))
                && ObjectUtil.IsNull(GetComponent<SnowPlowDescriptor>())
                && ObjectUtil.IsNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The recording rate is 3 here, lower than the 8 used by the animation, lights and
            // ramp recorders.
            Rate = 3;
        }

        private ReplayMultipleParticleSystemsData GetCurrentStatus()
        {
            List<ReplayParticleSystemData> particleSystemDatas = new List<ReplayParticleSystemData>();
            foreach (ParticleSystem particle in particles)
            {
                particleSystemDatas.Add(new ReplayParticleSystemData(particle.emission.enabled, particle.main.startLifetimeMultiplier,
                                                                     particle.gameObject.activeSelf, particle.isPlaying));
            }
            return new ReplayMultipleParticleSystemsData(particleSystemDatas);
        }
    }
}
