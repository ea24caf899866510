using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Applies the recorded emission, lifetime, active and playing state to every particle system
    /// under this object, in the recorder's order.
    /// </summary>
    public class ReplayParticleSystemPlayer : ReplayBasePlayer<ReplayMultipleParticleSystemsData>
    {
        private ParticleSystem[] particles;
        private int length;
        private ReplayMultipleParticleSystemsData lastStatus;

        public override void InitPlayer()
        {
            // Inactive systems are included, as in the recorder, so index i matches the recorded
            // order.
            particles = GetComponentsInChildren<ParticleSystem>(true);
            lastStatus = new ReplayMultipleParticleSystemsData();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // This is the system count the recorder wrote as a short. Each frame holds that many
            // entries.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // A frame number of -1 ends the frame list.
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                ReplayMultipleParticleSystemsData data = new ReplayMultipleParticleSystemsData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            // The references are dropped on destroy, so Play must not run after this.
            particles = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleParticleSystemsData data = RecordData.Get(index);
            // Nothing is touched while the state stays the same, so running systems are not
            // restarted every frame.
            if (data.Equals(lastStatus))
            {
                return;
            }
            lastStatus = data;

            // The recorded count drives the loop, so it must not exceed the systems found under
            // this object.
            for (int i = 0; i < length; i++)
            {
                ReplayParticleSystemData particleData = data.ReplayParticleSystemsData[i];
                // Activation is applied first, then emission and lifetime, and Play or Stop comes
                // last.
                particles[i].gameObject.SetActive(particleData.GoEnabled);

                var emission = particles[i].emission;
                emission.enabled = particleData.EmissionEnabled;
                var main = particles[i].main;
                main.startLifetimeMultiplier = particleData.StartLifeTime;

                if (particleData.IsEmitting)
                {
                    particles[i].Play();
                }
                else
                {
                    particles[i].Stop();
                }
            }
        }
    }
}
