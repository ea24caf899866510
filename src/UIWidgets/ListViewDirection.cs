namespace UIWidgets
{
	/// <summary>
	/// Direction.
	/// </summary>
	public enum ListViewDirection
	{
		/// <summary>
		/// Horizontal list.
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// Vertical list.
		/// </summary>
		Vertical = 1,
	}
}
