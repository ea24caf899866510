namespace UIWidgets
{
	/// <summary>
	/// Splitter type.
	/// </summary>
	public enum SplitterType
	{
		/// <summary>
		/// Horizontal.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical,
	}

	/// <summary>
	/// Splitter mode.
	/// </summary>
	public enum SplitterMode
	{
		/// <summary>
		/// Auto.
		/// </summary>
		Auto,

		/// <summary>
		/// Manual.
		/// </summary>
		Manual,
	}
}
