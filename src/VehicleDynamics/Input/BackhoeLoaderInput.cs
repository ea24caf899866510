/*
 * Maps one held button to the backhoe loader's seat position each frame: held means back, and
 * released means front.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BackhoeLoaderInput : VehicleComponentInput<IBackhoeLoader>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int changeSeatPosID = 273;

        public override void Update()
        {
            var newSeatPosition = CheckPosition();
            // The seat is set only when the computed position differs, so SetSeatPosition runs
            // once per change rather than every frame.
            if (component.SeatPosition != newSeatPosition)
            {
                component.SetSeatPosition(newSeatPosition);
            }
        }

        BackhoeLoader.SeatPositionType CheckPosition()
        {
            if (!inputService.GetButton(changeSeatPosID))
                return BackhoeLoader.SeatPositionType.front;

            return BackhoeLoader.SeatPositionType.back;
        }
    }
}
