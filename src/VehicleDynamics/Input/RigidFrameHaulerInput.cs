/*
 * Drives a hauler's dump body from buttons. Each frame the fixed, floating, down and up flags are
 * mirrored onto the dumper before one dump speed is chosen.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
    public class RigidFrameHaulerInput : VehicleComponentInput<IDumper>
    {
		public float dumpUpSpeed = 1.0f;
		public float dumpDownSpeed = 1.0f;

		[ActionIdProperty(typeof(RewiredActions))]
		public int dumpUpId = 507;

		[ActionIdProperty(typeof(RewiredActions))]
		public int dumpDownId = 508;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int fixDumpPosId = 509;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int floatingDumpId = 497;

        public override void Update()
        {
            var dumpUpInput = inputService.GetButton(dumpUpId);
            var dumpDownInput = inputService.GetButton(dumpDownId);
            var floatingDumpInput = inputService.GetButton(floatingDumpId);

            component.FixedDump = inputService.GetButton(fixDumpPosId);
            component.FloatingDump = floatingDumpInput;
            component.IsDumpGoingDown = dumpDownInput;
            component.IsDumpGoingUp = dumpUpInput;

            // Up has priority, so holding up and down together sends dumpUpSpeed. Down or floating
            // sends the negated dumpDownSpeed, which is -1.0 with the default, and with nothing
            // held the input is 0.
            if (dumpUpInput)
                component.SetDumpInput(dumpUpSpeed);
            else if(dumpDownInput ||floatingDumpInput)
                component.SetDumpInput(-dumpDownSpeed);
            else
                component.SetDumpInput(0f);
        }
	}
}
