/*
 * Gives scripts one hidden command that empties the scenery dumpers through the optionally
 * injected deformable terrain service, running the call on MainThread.
 */
using System.Collections.Generic;
using MojoSharp.Context;
using MojoSharp.Machine;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class ConstruSim : Class
    {
        [InjectOptional] private IDeformableTerrainsOperationsService deformableTerrainService;

        public ConstruSim(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }
        
        [ClassMethod("void", "", "Sets dumpers load level to 0.", HideMethod = true)]
        public void SetDumpersEmpty()
        {
            // The service and its cargo manager are read inside the lambda, so they are resolved
            // when the main thread runs it.
            MainThread.Execute(() => deformableTerrainService.GetCargoManager().SetDumpersLoadLevel0());
        }
    }
}
