/*
 * Stores three heating switches (auxiliary, windshield and mirror) as plain booleans; each setter
 * overwrites its flag, and the matching property returns it with no other effect.
 */
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class HeatingComponent : BaseVehicleComponent, IHeating
    {

        [SerializeField] private bool _auxHeating;
        [SerializeField] private bool _windshieldHeating;
        [SerializeField] private bool _mirrorHeating;

        public bool MirrorHeating => _mirrorHeating;

        public bool WindshieldHeating => _windshieldHeating;

        public bool AuxHeating => _auxHeating;

        public void SetMirrorHeating(bool state)
        {
            _mirrorHeating = state;
        }

        public void SetWindshieldHeating(bool state)
        {
            this._windshieldHeating = state;
        }

        public void SetAuxHeating(bool state)
        {
            this._auxHeating = state;
        }
    }
}
