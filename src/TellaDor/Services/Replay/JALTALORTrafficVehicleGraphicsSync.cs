/*
 * Keeps the dust particle emission of a vehicle's graphics in step across the network. The owning
 * side sends its emission state through a Command, and the server relays it to every client
 * through an Rpc. Each client without authority builds its own graphics creator on first receipt
 * and then mirrors the on/off state onto its dust particle system.
 */
using UnityEngine.Networking;
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class JALTALORTrafficVehicleGraphicsSync : NetAuthorityBehaviour
    {
        private bool initialized = false;
        public JALTALORTrafficVehicleGraphicsDescriptor _descriptor;
        private Traffic.scripts.JaltalorVehicleGraphicsCreator _creator;
        protected override void NetUpdate()
        {
            // Receivers stop broadcasting once their Rpc has run. The authority side returns from
            // the Rpc before setting initialized, so it keeps sending its state on every
            // NetUpdate.
            if (initialized) return;
            if (ObjectUtil.IsNotNull(_descriptor) && ObjectUtil.IsNotNull(_descriptor.DustParticleClone))
            {
                CmdBroadcast(_descriptor.DustParticleClone.emission.enabled);
            }
        }

        [Command(channel = 5)]
        void CmdBroadcast(bool emission)
        {
            Rpc(emission);
        }

        [ClientRpc(channel = 5)]
        void Rpc(bool enabled)
        {          
            if (hasAuthority) return;

            if (!initialized)
            {               
                _creator = DescriptorCreators<JALTALORTrafficVehicleGraphicsDescriptor, Traffic.scripts.JaltalorVehicleGraphicsCreator>.Create(gameObject);
                _creator.InitializeCreator(Mode.Instructor);
            }

            initialized = true;
            
            if(ObjectUtil.IsNull(_creator.Descriptor) || ObjectUtil.IsNull(_creator.Descriptor.DustParticleClone)) return;
            
            // Skips the update when the particle system already matches, so repeated broadcasts of
            // an unchanged state change nothing.
            if(_creator.Descriptor.DustParticleClone.isEmitting == enabled) return;
            
            BehaviourEmitter(enabled);
        }

        void BehaviourEmitter(bool enabled)
        {             
            ParticleSystem.EmissionModule em = _creator.Descriptor.DustParticleClone.emission;
            // Writing through the module copy still changes the particle system, because Unity's
            // emission module is a handle onto it.
            em.enabled = enabled;
            _creator.Descriptor.DustParticleClone.gameObject.SetActive(enabled);
        }


        /// <summary>
        /// Caches the descriptor as a side effect and adds the behaviour only to objects that carry
        /// one.
        /// </summary>
        protected override bool ShouldAddBehaviour()
        {
            _descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            return ObjectUtil.IsNotNull(_descriptor);
        }

        protected override void AddBehaviourToGameObject()
        {
            _descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();           
        }

        protected override void DefaultConfiguration()
        {
            sendRate = 1;
        }
    }
}
