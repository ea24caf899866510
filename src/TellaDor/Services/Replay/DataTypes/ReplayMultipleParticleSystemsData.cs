/*
 * Groups a fixed number of particle system snapshots into one replay record. Construction sets
 * length and fills the list, either with blank ReplayParticleSystemData entries or with copies
 * made from a given list. Read then fills each entry in place, and Write streams each entry in
 * list order with no count prefix. Every entry writes its own IsDynamic flag, so entries of both
 * shapes can share one record and still read back in turn.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleParticleSystemsData : ReplayBaseData
    {
        int length = 0;
        /// <summary>
        /// The initializer gives the default constructor an empty list; the count constructor
        /// replaces it.
        /// </summary>
        public List<ReplayParticleSystemData> ReplayParticleSystemsData = new List<ReplayParticleSystemData>();

        public ReplayMultipleParticleSystemsData()
        {

        }

        public ReplayMultipleParticleSystemsData(int count)
        {
            length = count;
            ReplayParticleSystemsData = new List<ReplayParticleSystemData>(length);

            for (int i = 0; i < length; i++)
            {
                ReplayParticleSystemsData.Add(new ReplayParticleSystemData());
            }
        }

        /// <summary>
        /// Chains to the count constructor for the list and length, then replaces each blank entry
        /// with a newly built one, so the record holds none of the caller's entry objects.
        /// </summary>
        public ReplayMultipleParticleSystemsData(List<ReplayParticleSystemData> replayParticleSystems, bool isDynamic = false) 
            : this(replayParticleSystems.Count)
        {
            for (int i = 0; i < length; i++)
            {
                // isDynamic selects which source fields are copied. The static path keeps
                // GoEnabled. The dynamic path keeps StartColor, StartSpeed, StartSize and
                // MaterialName, and marks the entry dynamic through that constructor's default.
                if (!isDynamic)
                {
                    ReplayParticleSystemsData[i] = new ReplayParticleSystemData(replayParticleSystems[i].EmissionEnabled,
                        replayParticleSystems[i].StartLifeTime, replayParticleSystems[i].GoEnabled, replayParticleSystems[i].IsEmitting);
                }
                else
                {
                    ReplayParticleSystemsData[i] = new ReplayParticleSystemData(replayParticleSystems[i].EmissionEnabled,
                        replayParticleSystems[i].StartLifeTime, replayParticleSystems[i].IsEmitting, replayParticleSystems[i].StartColor, replayParticleSystems[i].StartSpeed, replayParticleSystems[i].StartSize, replayParticleSystems[i].MaterialName);
                }
            }
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                // Entries must already exist, so the record has to be built with the same count
                // that was used when writing.
                ReplayParticleSystemsData[i].Read(reader);
            }
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayParticleSystemData ed in ReplayParticleSystemsData)
            {
                ed.Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleParticleSystemsData replayMultipleParticleSystemsData = obj as ReplayMultipleParticleSystemsData;

            if (ObjectUtil.IsNull(replayMultipleParticleSystemsData))
                return false;

            // Counts must match before entries are compared pairwise by
            // ReplayParticleSystemData.Equals.
            if (replayMultipleParticleSystemsData.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!replayMultipleParticleSystemsData.ReplayParticleSystemsData[i].Equals(ReplayParticleSystemsData[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNotNull(ReplayParticleSystemsData))
            {
                ReplayParticleSystemsData.Clear();
                ReplayParticleSystemsData = null;
            }
        }
    }
}
