using System.Collections.Generic;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The bus's prop passengers (seated figures that are not simulated), enumerated as their
    /// descriptors.
    /// </summary>
    public interface IBusPropPassengersManager : IEnumerable<PassengerDescriptor>
    {
    }
}
