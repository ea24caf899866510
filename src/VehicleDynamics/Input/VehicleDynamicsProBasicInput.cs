/*
 * When a vehicle is assigned, takes its VehicleBase, turns off every VPStandardInput beneath it
 * (inactive ones included), and keeps this component enabled only when that base is not null.
 */
using System.Linq;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    public class VehicleDynamicsProBasicInput : BaseInput
    {
        #region Private Fields

        private VehicleBase vehicleController;

        #endregion

        #region BaseInput Overrides

        protected override void InternalInit(IVehicle vehicle)
        {
            vehicleController = ((Vehicle) vehicle).VehicleBase;

            vehicleController.GetComponentsInChildren<VPStandardInput>(true).ToList()
                .ForEach(input => input.enabled = false);
        }

        protected override void DetermineEnabled()
        {
            // Also called at injection, when no vehicle is set yet, so the component starts out
            // disabled.
            enabled = ObjectUtil.IsNotNull(vehicleController);
        }
        #endregion
  
    }
}
