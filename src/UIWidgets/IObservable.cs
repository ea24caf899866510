namespace UIWidgets
{
	/// <summary>
	/// Callback invoked when changes.
	/// </summary>
	public delegate void OnChange();

	/// <summary>
	/// Observable interface.
	/// </summary>
	public interface IObservable
	{
		/// <summary>
		/// Callback invoked when changes.
		/// </summary>
		event OnChange OnChange;
	}
}
