/*
 * Changes the excavator's swing speed rate according to the chosen priority mode. SetVehicle must
 * run first, because it fetches the excavator that SetPriorityMode writes to. Each call stores the
 * mode and sets the swing rate again from the current lever values.
 */
using UnityEngine;

namespace VehicleDynamics
{

    public class ExcavatorPriorityModes : IExcavatorPriorityModes, IVehicleReliant
    {

        private IExcavator excavator;

        public Mode PriorityMode { get; private set; }

        public enum Mode
        {
            N1, //BOOM priority
            N2, //NONE priority
            N3, //STICK priority
        }

        public void SetPriorityMode(Mode mode, float swing, float boom, float arm)
        {
            this.PriorityMode = mode;


            // In boom and stick priority the rate depends only on the absolute lever value, so
            // pushing a lever either way has the same effect; the other modes reset it to 1.
            switch (mode)
            {
                case Mode.N1:
                    excavator.SetSwingSpeedRate(MathUtils.Scale(Mathf.Abs(boom), 0f, 1f, 1f, 0.8f));
                    break;

                case Mode.N2:
                    excavator.SetSwingSpeedRate(1);
                    break;

                case Mode.N3:
                    excavator.SetSwingSpeedRate(MathUtils.Scale(Mathf.Abs(arm), 0f, 1f, 1f, 1.2f));
                    break;

            }
        }
        public void SetVehicle(Vehicle vehicle)
        {
            this.excavator = vehicle.GetInteriorComponent<IExcavator>();
        }
    }
}
