/*
 * Once the base class has parented the instantiated light piece, hands method groups for the
 * vehicle's handlebar descriptor and the piece's handlebar elements to VehicleLightsUtils, which
 * positions the handlebar lights.
 */
namespace TellaDor.Vehicles
{
    public class MotorcyclePoliceLightPieceInstantiator : PieceInstantiator
    {
        public override void InitWithDependencies(IContainer container)
        {
            base.InitWithDependencies(container);

            System.Func<HandlebarDescriptor> userVehicleHandleBar = container.GetVehicleComponent<HandlebarDescriptor>;
            System.Func<HandlebarElementsDescriptor> element = instantiatePiece.GetComponent<HandlebarElementsDescriptor>;

            VehicleLightsUtils.PositionHandlebarLights(userVehicleHandleBar, element);
        }
    }
}
