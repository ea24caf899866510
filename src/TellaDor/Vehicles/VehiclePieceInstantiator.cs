/*
 * Adds a named piece to the vehicle. Instantiate creates it through the vehicle factory.
 * InitWithDependencies parents it under the getParent transform with a zeroed local pose, and can
 * register one of its components as an interior component of the Vehicle. Instantiate must run
 * first, and the parent getters need the container stored in InitWithDependencies.
 */
namespace TellaDor.Vehicles
{
    using System;
    using VehiclePhysics;
    using Services;
    using UnityEngine;
    using VehicleFactory;
    using VehicleDynamics;
    using Object = UnityEngine.Object;

    public class VehiclePieceInstantiator : BaseUserVehicleBehaviour
    {
        [SerializeField] private VehicleSerializableField piece;
        [SerializeField] private GetTransform getParent;
        [SerializeField] private InterfacesSerializableField interfaceInteriorComponent;
        protected GameObject instantiatePiece;
        private IContainer container;
        

        public override void Instantiate(Transform parent, VehicleFactory vehicleFactory,
                                         BaseUserVehicle frontUserVehicle,
                                         VehicleFactory frontFactory)
        {
            instantiatePiece = vehicleFactory.InstantiateByPieceName<GameObject>(piece.fieldName);
        }

        public override void InitWithDependencies(IContainer container)
        {
            this.container = container;
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(getParent.Invoke(), instantiatePiece.transform);

            if (interfaceInteriorComponent.useAssembly)
            {
                Vehicle vehicle = container.GetVehicleComponent<Vehicle>();
                // The type comes from the serialized assembly-qualified name, and the component of
                // that type on the piece is registered under it, where the vehicle's interior
                // lookups can find it.
                var mType = Type.GetType(interfaceInteriorComponent.assemblyQualifiedName);
                vehicle.AddInteriorComponent(mType, instantiatePiece.GetComponent(mType));
            }
        }

        public Transform PhysicParent()
        {
            return container.GetVehicleComponent<VehicleBase>().transform;
        }

        public Transform GraphicParent()
        {
            return container.GetVehicleComponent<BaseUserVehicle>().Model3D.transform;
        }
    }
}
