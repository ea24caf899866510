/*
 * Holds two serialized flags, blackout and dash. Callers set them through the setter methods and
 * read them back through the matching properties, and nothing else here changes them.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using UnityEngine;    
    using Zenject;

    public class BlackoutComponent : BaseVehicleComponent, IBlackout
    {
        [SerializeField] private bool _blackout;
        [SerializeField] private bool _dash;

        public bool Blackout => _blackout;
        public bool Dash => _dash;

        public void SetBlackout(bool state)
        {
            _blackout = state;
        }
        
        public void SetDash(bool state)
        {
            _dash = state;
        }
    }
}
