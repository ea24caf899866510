/*
 * Publishes the motograder's normalized positions for articulation, drawbar shift, circle,
 * moldboard tip, moldboard side shift and steering on each Write call, then its inputs-blocked
 * flag.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class MotograderWriter: ComponentWriter<IMotograder, MotograderWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.MotograderArticulationPosition, component.ArticulationNormalizedPosition);
            bus.Write(DataBusKey.MotograderDrawbarShiftPosition, component.DrawbarShiftNormalizedPosition);
            bus.Write(DataBusKey.MotograderCirclePosition, component.CircleNormalizedPosition);
            bus.Write(DataBusKey.MotograderMolboardTipPosition, component.MolboardTipNormalizedPosition);
            bus.Write(DataBusKey.MotograderMolboardSideShiftPosition, component.MoldboardSideShiftNormalizedPosition);
            bus.Write(DataBusKey.SteerPosition, component.SteerNormalizedPosition);

            // RipperWriter also writes this InputsBlocked key, from its own component.
            bus.Write(DataBusKey.InputsBlocked, component.InputsBlocked);
        }

        public void Dispose()
        {

        }
    }
}
