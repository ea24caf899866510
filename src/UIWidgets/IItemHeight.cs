namespace UIWidgets
{
	/// <summary>
	/// IItemHeight interface.
	/// </summary>
	public interface IItemHeight
	{
		/// <summary>
		/// Height.
		/// </summary>
		float Height { get; set; }
	}
}
