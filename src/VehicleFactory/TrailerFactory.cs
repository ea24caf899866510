/*
 * Factory for trailers. It adds a front joint accessor to the shared VehicleFactory parts.
 */
using Zenject;

namespace VehicleFactory
{
    public class TrailerFactory : VehicleFactory
    {
        private readonly TrailerPieceCollection trailer;

        public TrailerFactory(TrailerPieceCollection trailer, ParsedSettings parsedSettings, VehicleDynamics.SerializedSettings serializedSettings,
            DiContainer container) : base(trailer, parsedSettings, serializedSettings, container)
        {
            this.trailer = trailer;
        }

        public JointDescriptor InstantiateFrontJoint()
        {
            // Gets the front joint piece as a JointDescriptor from the trailer collection.
            return trailer.frontJointPrefab.Get<JointDescriptor>();
        }

    }
}
