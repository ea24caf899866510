/*
 * Sets simulated driver conditions, breathalyzer and tiredness levels, on the injected camera
 * service. Each method pops a name, upper-cases it and parses it into the matching enum on the
 * script thread, then passes the value to the service on MainThread.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Driver : Class
    {
        [Inject] private IAWSCameraService cameraService;

        public Driver(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string breathalyzerLevel",
            "Set the selected breathalyzer level. Values: NONE - LOW - MEDIUM - HIGH")]
        public void SetBreathalyzerLevel()
        {
            // Upper-casing first means "low" and "Low" both parse as LOW.
            var value = EnumUtils.ParseValue<BreathalyzerLevel>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => { cameraService.OnBreathalyerLevel(value); });
        }

        [ClassMethod("void", "string tirednessLevel",
            "Set the selected tiredness level. Values: NONE - MEDIUM - HIGH")]
        public void SetTirednessLevel()
        {
            var value = EnumUtils.ParseValue<TirednessLevel>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => { cameraService.OnTirednessLevel(value); });
        }
    }
}
