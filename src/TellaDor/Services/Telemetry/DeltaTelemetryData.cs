/*
 * Turns a float bus value into its rate of change per second of game time. The constructor
 * subscribes to one key, and each change notification computes the rate against the stored
 * previous sample before replacing it. ToValueString and ToValueFloat return the last computed
 * rate.
 */
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class DeltaTelemetryData : TelemetryData
    {
        private DataBusKey key;
        private Data previousData;
        private float delta;

        public DeltaTelemetryData(IDataBusService dataBusService, DataBusKey key, string headerName) : base(dataBusService, headerName)
        {
            this.key = key;
            // The base constructor used here neither stores a key nor subscribes, so the key must
            // be assigned before this call because the override reads it.
            SubscribeToBus();
        }

        ~DeltaTelemetryData()
        {
            busService.UnsubscribeOnChangeValue(key, OnValueChanged);
        }

        protected override void SubscribeToBus()
        {
            busService.SubscribeOnChangeValue(key, OnValueChanged);
        }

        protected override void OnValueChanged(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNull(previousData))
            {
                UpdatePreviousData(dataBusObject);
            }

            // The bus value must be a boxed float, or unboxing throws InvalidCastException.
            CalculateDelta((float)dataBusObject.Value);

            UpdatePreviousData(dataBusObject);
        }

        private void UpdatePreviousData(DataBusObject dataBusObject)
        {
            previousData = new Data((float)dataBusObject.Value, Time.time);
        }

        private void CalculateDelta(float currentValue)
        {
            // Values 2 then 5 at times 10 and 11.5 give (5 - 2) / 1.5 = 2 per second. Two
            // notifications in the same frame share Time.time, so the divisor is zero and float
            // division yields infinity or NaN.
            delta = (currentValue - previousData.dataValue) / (Time.time - previousData.timeStamp);
        }

        public override string ToValueString()
        {
            return delta.ToString(cultureInfo);
        }

        public override float ToValueFloat()
        {
            return delta;
        }

        private struct Data
        {
            public readonly float dataValue;
            public readonly float timeStamp;

            public Data(float dataValue, float timeStamp)
            {
                this.dataValue = dataValue;
                this.timeStamp = timeStamp;
            }
        }
    }
}
