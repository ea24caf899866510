/*
 * Writes the transfer position and the differential block state to the data bus on each Write;
 * Dispose has nothing to release.
 */
using VehicleDynamics;

using Zenject;

namespace TellaDor.Services.Bus
{
    public class TransferWriter : ComponentWriter<ITransfer, TransferWriter>,IBusWriter
    {        
        public void Write()
        {
            bus.Write(DataBusKey.Transfer, component.TransferPosition);
            bus.Write(DataBusKey.DifferentialLock, component.DifferentialBlock);
        }

        public void Dispose()
        {
        }
    }
}
