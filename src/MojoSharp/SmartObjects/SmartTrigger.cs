using System.Collections.Generic;
using System.Linq;
using MojoSharp.SmartObjects.Attributes;
using TellaDor.Services;
using UnityEngine;
using Zenject;


#if UNITY_EDITOR
using MojoSharp.Compilator;
using MojoSharp.Editor.Utils;
#endif

namespace MojoSharp.SmartObjects
{
    public class SmartTrigger : SmartObject
    {
        [Inject]
        private IGameObjectCreationService goCreationService;

        public List<string> GetHaloGONames { get { return Halos.Select(go => go.name).ToList(); } }
        [SerializeField]
        private List<GameObject> Halos = new List<GameObject>();

        Stack<Collider> colliderStack = new Stack<Collider>();

        public event OnGoalReached NavigationSystemGoalTriggerEnter;

        [Inject]
        public void Construct(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.OnStartSpawn += HandleOnStartSpawn;
        }
        private void HandleOnStartSpawn()
        {
            colliderStack.Clear();
        }

        [SmartMethod("Method Executed On Trigger Enter")]
        public void OnHit()
        {
            Execute("OnHit");
            NavigationSystemGoalTriggerEnter?.Invoke(this);
        }

        [SmartMethod("Method Executed On Trigger Stay")]
        public void OnStay()
        {
            Execute("OnStay");
        }

        [SmartMethod("Method Executed On Trigger Exit")]
        public void OnExit()
        {
            Execute("OnExit");
        }

        private void OnTriggerEnter(Collider other)
        {
            if(colliderStack.Count == 0)
            {
                OnHit();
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

        public void SetHalo(int haloType, Vector3 size, Vector3 angle, bool visible)
        {
            if(haloType >= 0 && visible)
            {
                goCreationService.NetCreate(Halos[haloType], (halo) =>
                {
                    OnHaloSpawned(halo, size, angle);
                });
            }
        }

        private void OnHaloSpawned(GameObject halo, Vector3 size, Vector3 angle)
        {
            halo.name = NameTemplates.tm_string_halo;
            halo.transform.SetParent(gameObject.transform);
            halo.transform.localPosition = Vector3.zero;
            halo.transform.localRotation = Quaternion.Euler(angle);
            halo.transform.localScale = size;
        }

        public delegate void OnGoalReached(SmartTrigger trigger);
    }
}
