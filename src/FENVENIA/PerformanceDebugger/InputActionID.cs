namespace FENVENIA.PerformanceDebugger
{
    /// <summary>
    /// The input actions of the debug tools, by the action ids of the input map.
    /// </summary>
    public static class InputActionID
    {
        /// <summary>Opens and closes every window of the performance debugger.</summary>
        public const int OpenCloseManagerDebugger = RewiredActions.Debug_ProfilingWindow;

        /// <summary>Shows and hides the FPS display.</summary>
        public const int ShowHideFPSDebugger = RewiredActions.Debug_FPSDisplay;

        /// <summary>Opens the VR calibration windows (recentring the view).</summary>
        public const int ResetRecenter = RewiredActions.Debug_VRCalibration;
    }
}
