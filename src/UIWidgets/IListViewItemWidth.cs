namespace UIWidgets
{
	/// <summary>
	/// IListViewItemWidth interface.
	/// </summary>
	public interface IListViewItemWidth
	{
		/// <summary>
		/// Width.
		/// </summary>
		float Width { get; }
	}
}
