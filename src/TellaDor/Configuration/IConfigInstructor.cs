/*
 * Read-only instructor vehicle settings: the vehicle name string, the billboard and the
 * transmission type.
 */
namespace TellaDor.Configuration
{
    public interface IConfigInstructor
    {
        string ProductInstructorVehicle { get; }
        InstructorBillboard ProductInstVehicleBillboard { get; }
        TransmissionType ProductInstVehicleTransmission { get; }
    }
}
