/*
 * Lets scripts switch scene objects on and off by name. Each method pops its arguments from the
 * shared Stack on the script thread, then hands the object lookup and the change to MainThread.
 * Enable then sleeps the script thread for one frame's length, while Kill does not. Kill also
 * calls FinishThread on the object before deactivating its parent. Both look the object up through
 * Context.GetSmartObject and do nothing when no object has that name.
 */
using System.Collections;
using MojoSharp.Context;
using MojoSharp.Machine;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace MojoSharp.Machine
{
    public class Asset : Class
    {
        [Inject] private IVehicleService _vehicleService;

        private static float _distanceToAsset;
        private UnityEngine.Vector3 assetPos;
        private UnityEngine.Vector3 userVehiclePos;

        public Asset(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string assetName, bool enable",
            "Enable or disable the asset based on 'enable' value.")]
        public void Enable()
        {
            // Arguments come off the stack in reverse order, so the last parameter, enable, is
            // popped before assetName.
            var status = Stack.PopBoolean();
            var assetName = Stack.PopString();
            MainThread.Execute(() => SetEnabled(assetName, status));
            WaitUntilNextFrame();
        }

        [ClassMethod("void", "string assetName",
            "Terminate the execution of target asset's script and disable that asset.")]
        public void Kill()
        {
            var assetName = Stack.PopString();
            MainThread.Execute(() => KillScripts(assetName));
        }

        private void SetEnabled(string assetName, bool status)
        {
            var asset = Context.GetSmartObject(assetName);

            if (asset != null)
            {
                asset.ParentObject.SetActive(status);
            }
        }

        private void KillScripts(string assetName)
        {
            var asset = Context.GetSmartObject(assetName);

            if (asset != null)
            {
                asset.FinishThread();
                asset.ParentObject.SetActive(false);
            }
        }
    }
}
