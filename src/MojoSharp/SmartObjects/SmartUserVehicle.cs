using System.Collections;
using System.Collections.Generic;
using MojoSharp.SmartObjects.Attributes;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using VehicleDynamics;

#if UNITY_EDITOR
using MojoSharp.Compilator;
using MojoSharp.Editor.Utils;
#endif
namespace MojoSharp.SmartObjects
{
    public class SmartUserVehicle : SmartObject
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IOrchestrator orchestrator;

        [Inject]
        private ISimulatorModes simMode;

        private IEngine engine;
        private IVehicleInput input;
        private IGearbox gearbox;
        private IVehicleRigidbody rigidBody;
        private bool prevStalledStatus;

        private int sandTerrainLayer;
        private int groundLayer;
        private int groundTerrainLayer;

        [SmartMethod("Method Executed On User Vehicle Stalled")]
        public void OnStall()
        {
            Execute("OnStall");
        }

        [SmartMethod("Method Executed On User Vehicle Hitted")]
        public void OnHit()
        {
            Execute("OnHit");
        }

        [SmartMethod("Method created inside a mojo script to be executed on event")]
        public void InsideScriptMethod()
        {
            Execute("InsideScriptMethod");
        }
        
        public OnInsideTriggerAccomplished insideTrigger;

        public delegate void OnInsideTriggerAccomplished(string methodName);

        public override void InitializeInScene()
        {
            base.InitializeInScene();
               
            if(vehicleService.IsServiceReady)
                Initialize(null);
            else
                vehicleService.OnServiceReady += Initialize;

            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        private void OnLoadComplete()
        {
            if(gearbox != null)
                StartCoroutine(CheckStalled());
        }

        private void Initialize(IService service)
        {
            if(service != null)
                service.OnServiceReady -= Initialize;

            if(vehicleService.MainVehicle == null)
                return;

            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            input = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            gearbox = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            rigidBody = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>();
            rigidBody.OnVehicleCollision += OnCollision;

            sandTerrainLayer = LayerMask.NameToLayer("P_SandTerrain");
            groundLayer = LayerMask.NameToLayer("P_Ground");
            groundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");
        }

        private void OnCollision(CollisionData data)
        {
            var collider = data.LastContactedCollider.gameObject;
            if(collider.layer == groundLayer || collider.layer == groundTerrainLayer || collider.layer == sandTerrainLayer)
            {
                return;
            }
            OnHit();
        }

        private IEnumerator CheckStalled()
        {
            if(!simMode.IsSimulationMode()) yield break;

            WaitForSeconds time = new WaitForSeconds(0.1f);

            while(true)
            {
                if(IsStalled()  != prevStalledStatus)
                {
                    prevStalledStatus = IsStalled();
                    if(IsStalled())
                    {
                        OnStall();
                    }
                }

                yield return time;
            }
        }

        private bool IsStalled()
        {
            return (engine.IsStalled() &&
                    input.KeyState() != 1 &&
                    gearbox.Gear() != 0);
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            if(rigidBody!= null)
                rigidBody.OnVehicleCollision -= OnCollision;
        }
    }



}
