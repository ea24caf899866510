/*
 * Abstract factory for traffic vehicles that hands out root, physics and graphics objects from a
 * protected piece collection. Setup ignores the creation service and calls the callback at once,
 * and IsReady always returns true. The vehicle field is not set here, so subclasses must assign it
 * before any Instantiate call.
 */
using System;
using Zenject;

namespace VehicleFactory
{
    public abstract class BaseTrafficVehicleFactory
    {
        protected TrafficVehiclePieceCollection vehicle;
        protected DiContainer container;

        protected BaseTrafficVehicleFactory(DiContainer container)
        {
            this.container = container;
        }

        public void Setup(TellaDor.Services.IGameObjectCreationService gameObjectCreationService, Action<BaseTrafficVehicleFactory> onFactoryLoaded)
        {
            // The callback runs immediately with this factory, before Setup returns.
            onFactoryLoaded(this);
        }

        public bool IsReady()
        {
            return true;
        }

        public UnityEngine.GameObject InstantiateRoot()
        {
            return vehicle.RootPrefab.Get<UnityEngine.GameObject>();
        }

        public UnityEngine.GameObject InstantiatePhysics()
        {
            return vehicle.PhysicsPrefab.Get<UnityEngine.GameObject>();
        }

        public UnityEngine.GameObject InstantiateGraphics()
        {
            var graphics = vehicle.Model3DPrefab.Get<UnityEngine.GameObject>();
            // The graphics object is passed to CreatorTemplates with Simulation mode before the
            // same object is returned.
            CreatorTemplates.Instantiate(graphics, TellaDor.SimulatorModes.Mode.Simulation);

            return graphics;
        }
    }
}
