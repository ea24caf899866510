namespace CodeStage.AdvancedFPSCounter.Labels
{
	/// <summary>
	/// Screen positions a counter label can be anchored to.
	/// </summary>
	public enum LabelAnchor : byte
	{
		/// <summary>
		/// Backed by a byte; UpperLeft is 0 and LowerCenter is 5.
		/// </summary>
		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight,
		UpperCenter,
		LowerCenter
	}
}
