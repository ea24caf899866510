namespace UIWidgets
{
	/// <summary>
	/// Grid resize mode.
	/// </summary>
	public enum ResizeMethods
	{
		/// <summary>
		/// Resize only size.
		/// </summary>
		Size = 0,

		/// <summary>
		/// Resize only width.
		/// </summary>
		Flexible = 1,
	}
}
