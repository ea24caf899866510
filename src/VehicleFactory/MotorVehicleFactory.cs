/*
 * Factory for motor vehicles that serves each optional part from its own piece in a
 * MotorVehiclePieceCollection. Some pieces serve several accessors that request different
 * component types: gadget0 serves the fork, chains, spreader and plain Transform, and gadget1
 * serves the salt spreader and its Transform. The camera pivot depends on the inherited
 * IsPIVehicle flag.
 */
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    public class MotorVehicleFactory : VehicleFactory
    {
        /// <summary>
        /// Kept with its concrete type because the base classes store the collection as a more
        /// general type.
        /// </summary>
        private readonly MotorVehiclePieceCollection motorVehicle;

        public MotorVehicleFactory(MotorVehiclePieceCollection motorVehicle, ParsedSettings parsedSettings, VehicleDynamics.SerializedSettings serializedSettings,
            DiContainer container) : base(motorVehicle, parsedSettings, serializedSettings, container)
        {
            this.motorVehicle = motorVehicle;
        }

        public VehicleDynamics.BaseFuelTank InstantiateFuelTank()
        {
            return motorVehicle.fuelTankPrefab.Get<VehicleDynamics.BaseFuelTank>();
        }

        public Perception.VehiclePerceptionController InstantiatePerception()
        {
            return motorVehicle.perceptionPrefab.Get<Perception.VehiclePerceptionController>();
        }

        public CameraPivotDescritor InstantiateCameraPivot()
        {
            // The student camera pivot is used by default. The PI pivot prefab is used only when
            // IsPIVehicle is true.
            if (!IsPIVehicle)
                return InstantiateStudentCameraPivot();

            return InstantiatePICameraPivot();

        }
        CameraPivotDescritor InstantiateStudentCameraPivot()
        {
            return motorVehicle.cameraPivotPrefab.Get<CameraPivotDescritor>();

        }
        CameraPivotDescritor InstantiatePICameraPivot()
        {
            return motorVehicle.piDrivingCameraPivotPrefab.Get<CameraPivotDescritor>();

        }
        public GameObject InstantiateRearviewPivots()
        {
            return  motorVehicle.rearviewPivotsPrefab.Get<GameObject>();
        }

        public TellaDor.Vehicles.WindshieldManager InstantiateWindshield()
        {
            return  motorVehicle.windshieldPrefab.Get<TellaDor.Vehicles.WindshieldManager>();
        }

        public VehicleDynamics.SaltSpreaderHandler InstantiateSaltSpreader()
        {
            // This reads gadget1, the same piece that InstantiateGadget1Prefab uses.
            return motorVehicle.gadget1Prefab.Get<VehicleDynamics.SaltSpreaderHandler>();
        }

        public Transform InstantiateGadget0Prefab()
        {
            return motorVehicle.gadget0Prefab.Get<Transform>();
        }

        public Transform InstantiateGadget1Prefab()
        {
            return motorVehicle.gadget1Prefab.Get<Transform>();
        }

        public VehicleDynamics.Fork InstantiateFork()
        {
            // The fork, chains and spreader accessors all read gadget0 and request different
            // component types from it.
            return motorVehicle.gadget0Prefab.Get<VehicleDynamics.Fork>();
        }

        public Chains InstantiateChains()
        {
            return motorVehicle.gadget0Prefab.Get<Chains>();
        }

        public VehicleDynamics.Spreader InstantiateSpreader()
        {
            return motorVehicle.gadget0Prefab.Get<VehicleDynamics.Spreader>();
        }
    }
}
