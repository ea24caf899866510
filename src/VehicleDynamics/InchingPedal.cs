/*
 * Each update sets the clutch to one minus the inching pedal, so a fully pressed pedal (1) gives
 * clutch 0.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class InchingPedal : BaseVehicleComponent, IInchingPedal
    {
        public float InchingPedalValue { get; set; }
        private ClutchSystemAGX _clutchSystem;

        public override void OnUpdate()
        {
            base.OnUpdate();
            _clutchSystem.NormalizedClutch = 1 - InchingPedalValue;
        }

        public override void InjectDependencies(IContainer container)
        {
            _clutchSystem = container.GetVehicleComponent<ClutchSystemAGX>();
        }
    }
}
