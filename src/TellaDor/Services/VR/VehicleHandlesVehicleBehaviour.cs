/*
 * Builds one movable component for each VehicleMovableDescriptor on the vehicle and drives them.
 * Each descriptor's Handler type is created with the input service and the descriptor, then
 * started. Each component is updated in every OnUpdate once setup has finished. At StartSpawn the
 * components are ended, and at EndSpawn they are started again.
 */
using System;
using System.Collections.Generic;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    public class VehicleHandlesVehicleBehaviour: BaseUserVehicleBehaviour
    {
        private List<VehicleMovableComponent> _components;

        [Inject]
        private void Construct(IInputService inputService)
        {
            _inputService = inputService;
        }

        private IInputService _inputService;

        private bool _isReady;
        public override void InitWithDependencies(IContainer container)
        {
            var descriptors = container.GetVehicleComponents<VehicleMovableDescriptor>();

            _components = new List<VehicleMovableComponent>(descriptors.Length);

            foreach (var descriptor in descriptors)
            {
                // The Handler type needs a constructor taking the input service and then the
                // descriptor, or CreateInstance throws. A type that is not a
                // VehicleMovableComponent gives null and is skipped.
                var generalBehaviour = Activator.CreateInstance(descriptor.Handler, _inputService, descriptor) as VehicleMovableComponent;

                if (generalBehaviour == null) continue;
                
                _components.Add(generalBehaviour);
                generalBehaviour?.Start();
            }

            _isReady = true;
        }

        public override void StartSpawn()
        {
            foreach (var movable in _components)
            {
                movable.End();
            }
        }

        public override void OnUpdate()
        {
            // Stays false until every descriptor has been processed, so no update runs on a
            // half-built list.
            if(!_isReady) return;
            foreach (var movable in _components)
            {
                movable.Update();
            }
        }

        public override void EndSpawn()
        {
            foreach (var component in _components)
            {
                component.Start();
            }
        }

        public override void Dispose()
        {
            foreach (var movable in _components)
            {
                movable.End();
            }

            _isReady = false;
            _components?.Clear();
        }
    }
}
