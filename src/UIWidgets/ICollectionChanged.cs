namespace UIWidgets
{
	/// <summary>
	/// Interface for MonoBehaviours with events which allow to subscribe to the changing of the collection changing.
	/// </summary>
	public interface ICollectionChanged
	{
		/// <summary>
		/// Occurs when collection changed.
		/// </summary>
		event OnChange OnCollectionChange;
	}

	/// <summary>
	/// Interface for MonoBehaviours with events which allow to subscribe to the changing of the item in collection.
	/// </summary>
	public interface ICollectionItemChanged
	{
		/// <summary>
		/// Occurs when some item of collection changing.
		/// </summary>
		event OnChange OnCollectionItemChange;
	}
}
