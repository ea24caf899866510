namespace UIWidgets {
	/// <summary>
	/// Autocomplete filter.
	/// </summary>
	public enum AutocompleteFilter {
		/// <summary>
		/// Starts with.
		/// </summary>
		Startswith,
		/// <summary>
		/// Contains.
		/// </summary>
		Contains
	}

	/// <summary>
	/// Autocomplete input.
	/// </summary>
	public enum AutocompleteInput {
		/// <summary>
		/// Word.
		/// </summary>
		Word,
		/// <summary>
		/// All input.
		/// </summary>
		AllInput
	}

	/// <summary>
	/// Autocomplete result.
	/// </summary>
	public enum AutocompleteResult {
		/// <summary>
		/// Append to text.
		/// </summary>
		Append,
		/// <summary>
		/// Replace text.
		/// </summary>
		Replace
	}
}
