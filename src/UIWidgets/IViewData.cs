namespace UIWidgets
{
	/// <summary>
	/// View data.
	/// </summary>
	public interface IViewData<T>
	{
		/// <summary>
		/// Set data.
		/// </summary>
		/// <param name="item">Item.</param>
		void SetData(T item);
	}
}
