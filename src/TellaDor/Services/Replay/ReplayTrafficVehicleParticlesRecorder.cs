/*
 * Records a traffic vehicle's dust particle state: emission enabled, start lifetime and whether
 * the object is active in the hierarchy. ShouldAddRecorder caches the descriptor, and Init reads
 * from the dust particle system. Once the descriptor's DustParticleClone appears, the recorder
 * switches to reading the clone. HasToRecord takes the sample and DoRecord writes it, so within a
 * pass they must run in that order.
 */
using TellaDor.MyCrosstales;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesRecorder : ReplayBaseRecorder
    {
        private SMKTrafficVehicleGraphicsDescriptor _descriptor;

        private ParticleSystem particles;
        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_PARTICLES;

        private ReplayTrafficVehicleParticle status;
        private ReplayTrafficVehicleParticle currentStatus;
        private bool _initialized;

        protected override void Init() 
        {
            // _descriptor was cached by ShouldAddRecorder, so that must have run before Init.
            particles = _descriptor.DustParticleSystem;
            status = GetCurrentStatus();
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
       
        }

        protected override void DoRecord()
        {
            // The written sample becomes the baseline that HasToRecord compares against.
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // On the first frame this returns before sampling, so DoRecord writes the state
            // captured in Init.
            if(FirstFrame)
                return FirstFrame;
        
            // The switch to the clone happens only once. Until it does, nothing after the first
            // frame is recorded.
            if (!_initialized && _descriptor.DustParticleClone)
            {
                _initialized = true;
                particles = _descriptor.DustParticleClone;
            }

            if (!_initialized)
                return false;
            
            // Stored here so that DoRecord writes this exact sample.
            currentStatus = GetCurrentStatus();
            return !currentStatus.Equals(status);
        }

        private ReplayTrafficVehicleParticle GetCurrentStatus()
        {
            return new ReplayTrafficVehicleParticle(particles.emission.enabled, particles.startLifetime, particles.gameObject.activeInHierarchy);
        }

        public override bool ShouldAddRecorder()
        {
            _descriptor = GetComponent< SMKTrafficVehicleGraphicsDescriptor>();
            return ObjectUtil.IsNotNull(_descriptor) && ObjectUtil.IsNotNull(_descriptor.DustParticleSystem);
        }
    }
}
