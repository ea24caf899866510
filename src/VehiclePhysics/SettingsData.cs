namespace VehiclePhysics
{
	/// <summary>
	/// Slot indices 0 to 11 into a settings table, with Max (12) as the count. A new slot takes 12
	/// and Max moves up.
	/// </summary>
	public struct SettingsData
	{
		public const int DifferentialLock = 0;				// toggle
		public const int FrontDifferentialLock = 1;			// toggle
		public const int RearDifferentialLock = 2;			// toggle
		public const int DrivelineLock = 3;					// toggle
		public const int AbsOverride = 4;					// toggle
		public const int EscOverride = 5;					// toggle
		public const int TcsOverride = 6;					// toggle
		public const int AsrOverride = 7;					// asr
		public const int SteeringAidsOverride = 8;			// toggle
		public const int AutoShiftOverride = 9;				// toggle
		public const int MinGearOverride = 10;				// min gear
		public const int MaxGearOverride = 11;				// max gear
		public const int Max = 12;
	}
}
