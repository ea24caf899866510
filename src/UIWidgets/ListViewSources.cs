namespace UIWidgets
{
	/// <summary>
	/// Source to use items from.
	/// </summary>
	public enum ListViewSources
	{
		/// <summary>
		/// Use item from list.
		/// </summary>
		List = 0,

		/// <summary>
		/// Get item from file.
		/// </summary>
		File = 1,
	}
}
