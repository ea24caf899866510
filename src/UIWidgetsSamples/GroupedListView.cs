namespace UIWidgetsSamples
{
	/// <summary>
	/// Grouped list item.
	/// </summary>
	public interface IGroupedListItem : UIWidgets.IItemHeight
	{
		/// <summary>
		/// Item name.
		/// </summary>
		string Name { get; set; }
	}

	/// <summary>
	/// Component for GroupedListView.
	/// </summary>
	public interface IGroupedListViewComponent
	{
		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="item">Item.</param>
		void SetData(IGroupedListItem item);

		/// <summary>
		/// Animate graphic.
		/// </summary>
		/// <param name="foreground">Foreground.</param>
		/// <param name="background">Background.</param>
		/// <param name="fadeDuration">Fade duration.</param>
		void GraphicsColoring(UnityEngine.Color foreground, UnityEngine.Color background, float fadeDuration);

		/// <summary>
		/// Create instance.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <returns>Instance.</returns>
		IGroupedListViewComponent IInstance(UnityEngine.Transform parent);

		/// <summary>
		/// Free instance.
		/// </summary>
		/// <param name="parent">Parent.</param>
		void Free(UnityEngine.Transform parent);
	}
}
