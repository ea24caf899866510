namespace UIWidgetsSamples
{
	/// <summary>
	/// Sort fields supported by SteamSpy.
	/// </summary>
	public enum SteamSpySortFields
	{
		/// <summary>
		/// The name is used by default.
		/// </summary>
		Name = 0,

		/// <summary>
		/// The score_rank field.
		/// </summary>
		ScoreRank = 1,

		/// <summary>
		/// The owners field.
		/// </summary>
		Owners = 2,

		/// <summary>
		/// The players field.
		/// </summary>
		Players = 3,

		/// <summary>
		/// The players_in2week field.
		/// </summary>
		PlayersIn2Week = 4,

		/// <summary>
		/// The time field.
		/// </summary>
		Time = 5,
	}
}
