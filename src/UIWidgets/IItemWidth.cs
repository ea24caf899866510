namespace UIWidgets
{
	/// <summary>
	/// IItemWidth interface.
	/// </summary>
	public interface IItemWidth
	{
		/// <summary>
		/// Width.
		/// </summary>
		float Width { get; set; }
	}
}
