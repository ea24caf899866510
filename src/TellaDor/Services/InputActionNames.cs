namespace TellaDor.Services
{
    /// <summary>
    /// Input actions of the mirror (rearview) adjustment, as ids of <see cref="RewiredActions"/>:
    /// the adjustment mode button, the two adjustment axes and the debug checks.
    /// </summary>
    public static class ButtonName
    {
        public const int BUTTON_RIGHT_1 = RewiredActions.Rearviews_AdjustmentMode;
        public const int AXIS_CAMERA_1 = RewiredActions.Rearviews_HorizontalAdjustment;
        public const int AXIS_CAMERA_2 = RewiredActions.Rearviews_VerticalAdjustment;
        public const int DBG_MIRRORS_CALIBRATION = RewiredActions.Rearviews_CheckMirrorRegulation;
        public const int RANDOMIZE_MIRRORS_BUTTON = RewiredActions.Rearviews_RandomMirrorRegulation;
    }

    /// <summary>
    /// Debug keys, as ids of <see cref="RewiredActions"/>: F9 moves the vehicle to the next spawn point.
    /// </summary>
    public static class ButtonCode
    {
        public const int ButtonF9 = RewiredActions.Debug_NextSpawnPoint;
    }
}
