namespace UIWidgets
{
	/// <summary>
	/// Direction of graph.
	/// </summary>
	public enum TreeGraphDirections
	{
		/// <summary>
		/// Root at top.
		/// </summary>
		TopToBottom = 0,
		
		/// <summary>
		/// Root at bottom.
		/// </summary>
		BottomToTop = 1,
		
		/// <summary>
		/// Root at left.
		/// </summary>
		LeftToRight = 2,
		
		/// <summary>
		/// Root at right.
		/// </summary>
		RightToLeft = 3,
	}

	/// <summary>
	/// Node toggle type.
	/// </summary>
	public enum NodeToggle
	{
		/// <summary>
		/// Rotate.
		/// </summary>
		Rotate = 0,

		/// <summary>
		/// Change sprite.
		/// </summary>
		ChangeSprite = 1,
	}

	/// <summary>
	/// NotifySequence.
	/// </summary>
	public enum NotifySequence
	{
		/// <summary>
		/// Notify self first, then children.
		/// </summary>
		None,
		
		/// <summary>
		/// Notify children first then self.
		/// </summary>
		First,
		
		/// <summary>
		/// Notify self first, then children.
		/// </summary>
		Last,
	}
}
