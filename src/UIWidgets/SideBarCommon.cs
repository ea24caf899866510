namespace UIWidgets
{
	#region Enums

	/// <summary>
	/// Axis.
	/// </summary>
	public enum SidebarAxis
	{
		/// <summary>
		/// From left to right.
		/// </summary>
		LeftToRight = 0,

		/// <summary>
		/// From top to bottom.
		/// </summary>
		TopToBottom = 1,

		/// <summary>
		/// From right to left.
		/// </summary>
		RightToLeft = 2,

		/// <summary>
		/// From bottom to top.
		/// </summary>
		BottomToTop = 3,
	}

	/// <summary>
	/// Animations.
	/// </summary>
	public enum SidebarAnimation
	{
		/// <summary>
		/// Cannot push anything.
		/// </summary>
		Overlay = 0,

		/// <summary>
		/// Sidebar push objects.
		/// </summary>
		Push = 1,

		/// <summary>
		/// Scales the content.
		/// </summary>
		ScaleDown = 2,

		/// <summary>
		/// Uncover content.
		/// </summary>
		Uncover = 3,

		/// <summary>
		/// Sidebar push content and content push sidebar.
		/// </summary>
		SlideAlong = 4,

		/// <summary>
		/// Sidebar exit from screen.
		/// </summary>
		SlideOut = 5,

		/// <summary>
		/// Resize content.
		/// </summary>
		Resize = 6,

		/// <summary>
		/// Sidebar cannot push content and content push sidebar.
		/// </summary>
		ScaleDownAndPush = 7
	}
	#endregion
}
