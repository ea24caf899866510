using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The sceneries' occlusion scenes ("_oc"), as their scene files held them: SetOcclusionScene makes the scenery's one
    /// the network's online scene, which the host's start loads in place of the menu's; its LoadSimScene then loads
    /// SimulationScene on top of it (the scenery's own scenes come after, from the ScenesLoaderPlugin, which skips this
    /// one).
    /// </summary>
    public static class OcclusionScenes
    {
        public static void Register()
        {
            foreach (string scenery in new[] { Scenes.Testland, Mining.Mineland })
            {
                SceneManager.RegisterScene(scenery + "_oc", scene => SceneBuilder.Object("LoadSimScene", "LoadSimScene"));
            }
        }
    }
}
