/*
 * Adds a named piece to a vehicle in two steps. Instantiate asks the vehicle factory for a
 * GameObject by the serialized piece name. InitWithDependencies later parents it under the
 * transform returned by getParent, with zeroed local position and rotation. Instantiate must run
 * first, because InitWithDependencies uses the instance it creates.
 */
namespace TellaDor.Vehicles
{
#pragma warning disable CS0618
    using System;
    using VehiclePhysics;
    using Services;
    using UnityEngine;
    using VehicleFactory;
    using VehicleDynamics;
    using Object = UnityEngine.Object;

    [Obsolete("Deprecated class. Use instead VehiclePieceInstantiator")]
    public class PieceInstantiator : BaseUserVehicleBehaviour
    {
        [SerializeField] private SerializableField piece;
        [SerializeField] private GetTransform getParent;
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
        }

        /// <summary>
        /// Both parent getters use the container stored in InitWithDependencies, so they only work
        /// after that call.
        /// </summary>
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
