/*
 * Publishes wind intensity from the drag force magnitude, mapped from 0..20000 to 0..1.
 */
using UnityEngine;

namespace TellaDor.Services.Bus
{
    public class WindWriter : ComponentWriter<IDragForce, WindWriter>, IBusWriter
    {        
        public void Write()
        {
            // The clamp keeps the published value within 0..1 whatever Scale returns.
            bus.Write(DataBusKey.WindIntensity, Mathf.Clamp(MathUtils.Scale(component.ForceMagnitude, 0, 20000, 0, 1), 0, 1));
        }

        public void Dispose()
        {
        }
    }
}
