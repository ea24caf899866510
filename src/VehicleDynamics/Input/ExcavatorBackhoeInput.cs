/*
 * Reads the excavator's axes and hold buttons each frame and passes them to the excavator
 * component, setting the block, boom-mode, bucket-lock, swing-lock and ISO/SAE flags before the
 * motion inputs.
 */
namespace VehicleDynamics.Input
{
	[System.Serializable]
    public class ExcavatorBackhoeInput : VehicleComponentInput<IExcavator>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int swingId = 258;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int stickId = 257;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int boomId = 252;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int bucketId = 253;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BlockingBucketId = 279;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BlockSticksInputId = 501;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int AguilonModeInputId = 506;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BlockingSwingId = 536;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int IsoSaeId = 551;

        public bool InvertBucketAxis;

        public override void Update()
        {
            component.SetBlocked(this, inputService.GetButton(BlockSticksInputId));
            component.SetAguilonMode(inputService.GetButton(AguilonModeInputId));

            var isoSae = inputService.GetButton(IsoSaeId);
            float swingInput = inputService.GetAxis(swingId);
            // While the ISO/SAE button is held, the arm and boom axes swap: arm takes the negated
            // boom axis and boom takes the stick axis. Otherwise, arm takes the negated stick axis
            // and boom takes the boom axis.
            float armInput = isoSae ? -inputService.GetAxis(boomId) : -inputService.GetAxis(stickId);
            float boomInput = isoSae ? inputService.GetAxis(stickId) : inputService.GetAxis(boomId);
            // InvertBucketAxis flips the bucket sign, so an axis of 0.4 becomes -0.4.
            float bucketInput = InvertBucketAxis ? -inputService.GetAxis(bucketId) : inputService.GetAxis(bucketId);
            bool blockingBucket = inputService.GetButton(BlockingBucketId);
            bool blockingSwing = inputService.GetButton(BlockingSwingId);

            component.BucketLocked = blockingBucket;
            component.SwingBlocked = blockingSwing;
            component.IsoSaeMode = isoSae;

            component.SetSwingInput(swingInput);
            component.SetArmInput(armInput);
            component.SetBoomInput(boomInput);
            // A locked bucket receives 0 input as well as the BucketLocked flag, so the bucket
            // axis has no effect while the lock button is held.
            component.SetBucketInput(blockingBucket ? 0 : bucketInput);  
        }
    }
}
