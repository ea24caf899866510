/*
 * Copies one Rewired axis into one input slot of the vehicle physics data each fixed step. The
 * axis is scaled to an integer through Utils.Float2ODBII and written to the Input channel at the
 * configured InputData index.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class AxisInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;

        [ConstPopup(typeof(InputData))]
        public int axisId;

        protected VehicleBase vehicleBase;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);

            // The cast requires the IVehicle to be a Vehicle. Any other implementation throws here
            // during Init.
            vehicleBase = ((Vehicle)v).VehicleBase;
        }

        public override void FixedUpdate()
        {
            // The first parameter of SetAxisValue, named axisId, receives the Rewired action to
            // read. The second receives the InputData index to write to.
            SetAxisValue(inputActionId, axisId);
        }

        private void SetAxisValue(int axisId, int idValue)
        {
            //Rewired devuelve un float de -1 a 1, el rev devuelve un int de 0 a 10000
            int rev = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);
            SetValue(idValue, rev);
        }

        protected override void SetValue(int idValue, int value)
        {
            // Overrides the empty base SetValue so that list helpers in the base also write into
            // the physics input data.
            vehicleBase.data.Set(Channel.Input, idValue, value);
        }
    }
}
