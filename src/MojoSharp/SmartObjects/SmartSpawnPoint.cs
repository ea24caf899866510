using System.Collections.Generic;
using MojoSharp.SmartObjects.Attributes;
using UnityEngine;
using Zenject;
using VehicleDynamics;

#if UNITY_EDITOR
using MojoSharp.Compilator;
using MojoSharp.Editor.Utils;
#endif
namespace MojoSharp.SmartObjects
{
    public class SmartSpawnPoint : SmartObject
    {
        Stack<Collider> colliderStack = new Stack<Collider>();

        [Inject]
        public void Construct(IVehicleService vehicleService)
        {
            vehicleService.OnStartSpawn += HandleOnStartSpawn;
        }
        private void HandleOnStartSpawn()
        {
            colliderStack.Clear();
        }

        [SmartMethod("Method Executed On SpawnPoint Enter")]
        public void OnEnter()
        {
            Execute("OnEnter");
        }

        [SmartMethod("Method Executed On SpawnPoint Stay")]
        public void OnStay()
        {
            Execute("OnStay");
        }

        [SmartMethod("Method Executed On SpawnPoint Exit")]
        public void OnExit()
        {
            Execute("OnExit");
        }

        private void OnTriggerEnter(Collider other)
        {
            if(colliderStack.Count == 0)
            {
                OnEnter();
            }

            colliderStack.Push(other);
        }

        private void OnTriggerStay(Collider other)
        {
            OnStay();
        }

        private void OnTriggerExit(Collider other)
        {
            if(colliderStack.Count == 0) return;

            colliderStack.Pop();

            if(colliderStack.Count == 0)
            {
                OnExit();
            }
        }
    }
}
