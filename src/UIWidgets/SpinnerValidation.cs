namespace UIWidgets
{
	/// <summary>
	/// Spinner data validation.
	/// </summary>
	public enum SpinnerValidation
	{
		/// <summary>
		/// Validate data on each key down.
		/// </summary>
		OnKeyDown,

		/// <summary>
		/// Validate data when input ends.
		/// </summary>
		OnEndInput,
	}
}
