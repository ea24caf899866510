/// <summary>
/// One entry of the data bus: the key it was written under and the last value written. The bus
/// keeps one object per key and overwrites its Value on every write.
/// </summary>
public class DataBusObject
{
	public DataBusKey Id { get; set; }
	public object Value { get; set; }

	/// <summary>
	/// An empty entry, used by readers before the key has been written.
	/// </summary>
	public DataBusObject()
	{
	}

	public DataBusObject(DataBusKey id, object value)
	{
		Id = id;
		Value = value;
	}
}
