namespace UIWidgets
{
	/// <summary>
	/// Progressbar types.
	/// </summary>
	public enum ProgressbarTypes
	{
		/// <summary>
		/// Determinate.
		/// </summary>
		Determinate = 0,

		/// <summary>
		/// Indeterminate.
		/// </summary>
		Indeterminate = 1,
	}

	/// <summary>
	/// Progressbar direction.
	/// </summary>
	public enum ProgressbarDirection
	{
		/// <summary>
		/// Horizontal.
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical = 1,
	}

	/// <summary>
	/// Text types.
	/// </summary>
	public enum ProgressbarTextTypes
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Percent.
		/// </summary>
		Percent = 1,

		/// <summary>
		/// Custom range.
		/// </summary>
		Range = 2,
	}

	/// <summary>
	/// Speed types.
	/// </summary>
	public enum ProgressbarSpeedType
	{
		/// <summary>
		/// Fixed change time.
		/// </summary>
		TimeToValueChangedOnOne = 0,

		/// <summary>
		/// Constant speed.
		/// </summary>
		ConstantSpeed = 1,

		/// <summary>
		/// Constant time.
		/// </summary>
		ConstantTime = 2,
	}
}
