/*
 * Records one cycle's figures: its id, its time in seconds, and its cargo ratio, unloaded, lost
 * and payload amounts, serialized as CYCLE_* elements; every field starts at 0.
 */
using System.Xml.Serialization;

namespace TellaDor
{
	public class MachineryCargoCycle
    {
		[XmlElement("CYCLE_ID")]
		public int CycleId = 0;

		[XmlElement("CYCLE_TIME")]
		public float TimeInSeconds = 0;

		[XmlElement("CYCLE_MAX_CARGO_RATIO")]
		public float MaxCargoRatio = 0;

		[XmlElement("CYCLE_CARGO_UNLOADED")]
		public float CargoUnloaded = 0;

		[XmlElement("CYCLE_LOST_CARGO")]
		public float LostCargo = 0;

		[XmlElement("CYCLE_MAX_PAYLOAD")]
		public float MaxPayload = 0;

		public override string ToString()
		{
			// The float values are formatted using the current culture.
			return string.Format(
				"[Goal: Cycle={0}, TimeInSeconds={1}, MaxCargoRatio={2}, CargoUnloaded={3}, LostCargo={4}, MaxPayload={5}]"
				, CycleId, TimeInSeconds, MaxCargoRatio, CargoUnloaded, LostCargo, MaxPayload
			);
		}
	}
}
