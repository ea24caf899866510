namespace UIWidgets
{
	/// <summary>
	/// IListViewItemHeight interface.
	/// </summary>
	public interface IListViewItemHeight
	{
		/// <summary>
		/// Height.
		/// </summary>
		float Height { get; }
	}
}
