/*
 * Sends one front-bucket command each frame, built from an open axis and a close axis.
 */
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ExcavatorLoaderInput : VehicleComponentInput<IExcavatorOpenableBucket>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int openBucketId = 503;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int closeBucketId = 504;

        public override void Update()
        {
            // The command is open minus close, so open 1 with close 0.4 gives 0.6, and both fully
            // pressed cancel to 0.
            float input = inputService.GetAxis(openBucketId) - inputService.GetAxis(closeBucketId);
            component.SetFrontBucketInput(input);
        }
    }
}
