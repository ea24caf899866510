using System;
using System.Collections.Generic;
using MojoSharp.SmartObjects.Attributes;
using RouteCreator;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

#if UNITY_EDITOR
using MojoSharp.Compilator;
using MojoSharp.Editor.Utils;
using TellaDor.Services;

#endif
namespace MojoSharp.SmartObjects
{
    public class SmartFreeRoute : SmartObject
    {
        [Inject]
        private FreeRouteRuntimeManager _frRuntimeManager;

        [Inject]
        private TellaDor.Configuration.IConfiguration Configuration;

        Stack<Collider> colliderStack = new Stack<Collider>();
        private int userVehicleLayer;
        private float elapsedColTime;
        private float colStartTime;

        public override void InitializeInScene()
        {
            base.InitializeInScene();
            userVehicleLayer = LayerMask.NameToLayer("P_UserVehicle");
            _frRuntimeManager.resetColliderStack = resetEntityColliderStack;
        }

        [SmartMethod("Method Executed On Trigger Enter")]
        public void OnHit()
        {
            Execute("OnHit");
        }

        private void OnCollisionEnter(Collision collision)
        {
            if(collision.collider.gameObject.layer == userVehicleLayer)
            {
                if(colliderStack.Count == 0)
                {
                    _frRuntimeManager.StopRouteOnHit(transform);

                    elapsedColTime = Time.realtimeSinceStartup - colStartTime;
                    if(elapsedColTime > 1)
                    {
                        OnHit();
                        colStartTime = Time.realtimeSinceStartup;
                    }
                }
                colliderStack.Push(collision.collider);
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if(collision.collider.gameObject.layer == userVehicleLayer)
            {
                if(colliderStack.Count > 0)
                    colliderStack.Pop();
            }
        }

        public void resetEntityColliderStack()
        {
            if(colliderStack.Count > 0)
                colliderStack.Clear();
        }

        private void OnTriggerEnter(Collider other)
        {
            if(Configuration.GetValue("Product_Root").Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase) && other.gameObject.layer == userVehicleLayer)
            {
                OnHit();
            }
        }
    }

}
