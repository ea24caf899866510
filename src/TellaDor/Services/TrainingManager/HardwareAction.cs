namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Input action ids of the training manager editor's commands, for IInputService.GetButtonDown:
    /// the editor actions of <see cref="RewiredActions"/>. The main action (Escape) ends placement
    /// and route or line creation and commits a gizmo edit.
    /// </summary>
    public static class HardwareAction
    {
        public const int Training_Editor_Main_Action = RewiredActions.Training_Manager_Editor_Escape;
        public const int Undo = RewiredActions.Training_Manager_Editor_Undo;
        public const int Redo = RewiredActions.Training_Manager_Editor_Redo;
    }
}
