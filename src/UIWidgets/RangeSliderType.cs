namespace UIWidgets
{
	/// <summary>
	/// Type.
	/// </summary>
	public enum RangeSliderType
	{
		/// <summary>
		/// Handlers can overlay each other.
		/// </summary>
		AllowHandleOverlay, 

		/// <summary>
		/// Handlers can not overlay each other.
		/// </summary>
		DisableHandleOverlay,
	}
}
