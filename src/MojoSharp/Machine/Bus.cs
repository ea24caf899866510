/*
 * Forwards passenger requests from scripts to the passenger service, which is injected optionally;
 * when none is bound, each call still pops and parses its argument but the null-conditional call
 * does nothing.
 */
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace MojoSharp.Machine
{
    public class Bus : Class
    {
        [InjectOptional]
        private IPassengersService passengerService;

        public Bus(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "", "Resets all Passengers")]
        public void ResetAll()
        {
            MainThread.Execute(() => passengerService?.ResetAll());
        }

        [ClassMethod("void", "string passengerType", "Ask for an stop from inside the bus. Values: COMMON - HANDICAPPED")]
        public void StopRequest()
        {
            // The popped text is upper-cased before parsing, so "common" and "Common" both reach
            // EnumUtils as "COMMON"; parsing happens on the script thread, before the main-thread
            // call is queued.
            var passengerType = EnumUtils.ParseValue<PassengerType>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => passengerService?.RequestBusStop(passengerType));
        }

        [ClassMethod("void", "string passengerType", "Ask for an stop from outside the bus. Values: COMMON - HANDICAPPED")]
        public void UploadRequest()
        {
            var passengerType = EnumUtils.ParseValue<PassengerType>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => passengerService?.UploadRequested(passengerType));
        }
    }
}
