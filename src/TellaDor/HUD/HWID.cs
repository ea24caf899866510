namespace TellaDor.HUD
{
    /// <summary>
    /// HUD widgets the menus create through IGUIService.CreateHUDElement; the name of each one is
    /// the widget type the GUI service looks up among its HUD element prefabs.
    /// </summary>
    public enum HWID
    {
        HWID_ExerciseParamHUnselectableButton,
        HWID_ResultsParameterHSelectionButton,
        HButtonExerciseAction,
        HButtonCourseAction
    }
}
