namespace UIWidgets
{
	/// <summary>
	/// Direction.
	/// </summary>
	public enum PaginatorDirection
	{
		/// <summary>
		/// Auto direction from ContentSizeFitter.
		/// </summary>
		Auto = 0,

		/// <summary>
		/// Horizontal direction.
		/// </summary>
		Horizontal = 1,

		/// <summary>
		/// Vertical direction.
		/// </summary>
		Vertical = 2,
	}

	/// <summary>
	/// Paginator mode.
	/// </summary>
	public enum PageSizeType
	{
		/// <summary>
		/// Use width of a Paginator class.
		/// </summary>
		Auto = 0,

		/// <summary>
		/// Fixed width.
		/// </summary>
		Fixed = 1,
	}
}
