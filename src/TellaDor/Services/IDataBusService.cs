/*
 * Declares a scene-scoped data bus. Values are written under a DataBusKey and read back directly,
 * generically, or through TryRead variants that report a missing entry with a bool. Subscribers
 * can attach to writes or to changes, and must pass the same callback to unsubscribe.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
	public interface IDataBusService : ISceneService
	{
		Dictionary<DataBusKey, DataBusObject> BusInfo { get; }
		DataBusObject Read(DataBusKey id);
		T Read<T>(DataBusKey id);
		bool TryRead(DataBusKey id, out DataBusObject data);
		bool TryRead<T>(DataBusKey id, out T data);
		bool TryRead(string key, out DataBusObject data);

		void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);
		void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);
		void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);
		void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);
		void Write(DataBusKey id, object data);
	}
}
