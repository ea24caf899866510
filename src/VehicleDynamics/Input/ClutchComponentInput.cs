/*
 * Copies the clutch axis into the clutch component's NormalizedClutch every frame once the input
 * is ready, with no scaling or inversion.
 */
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ClutchComponentInput : VehicleComponentInput<IClutch>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int ClutchAxis = 27;

        public override void Update()
        {
            if (!isReady)
                return;
            var clutch = inputService.GetAxis(ClutchAxis);
            component.NormalizedClutch = clutch;
        }
    }
}
