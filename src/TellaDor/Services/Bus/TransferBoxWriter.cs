/*
 * Writes the transfer box input and two flags derived from TransferBoxEngaged: 0 sets GearTortu
 * and 1 sets TransferBoxNeutral.
 */
using VehicleDynamics;

using Zenject;

namespace TellaDor.Services.Bus
{
    public class TransferBoxWriter : ComponentWriter<ITransferBox, TransferBoxWriter>,IBusWriter
    {        
        public void Write()
        {
            bus.Write(DataBusKey.TransferBoxTypeInput, component.TransferBoxInput);
            // Any other engaged value writes false to both keys.
            bus.Write(DataBusKey.GearTortu, component.TransferBoxEngaged== 0);
            bus.Write(DataBusKey.TransferBoxNeutral, component.TransferBoxEngaged == 1);            
        }

        public void Dispose()
        {
        }
    }
}
