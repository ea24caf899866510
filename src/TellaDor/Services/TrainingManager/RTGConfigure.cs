namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Configures the runtime transform gizmos app of the training manager editor, once its focus
    /// camera has the editor camera and before the move, rotation and scale gizmos are created.
    /// The gizmos' look and behaviour come with the tm_RTGApp prefab, so nothing is set in code.
    /// </summary>
    public static class RTGConfigure
    {
        public static void ConfigureRTG()
        {
        }
    }
}
