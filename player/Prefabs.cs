using UnityEngine;
using Zenject;

namespace Player
{
    /// <summary>
    /// The prefabs that src/ loads by name from Resources, as their prefab files held them: a GameObject with the
    /// components that its binding or its users need.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.Register(ProjectContext.ProjectContextResourcePath, () =>
            {
                GameObject gameObject = new GameObject("ProjectContext");
                ProjectContext context = gameObject.AddComponent<ProjectContext>();
                // GlobalInstaller first: the others read the configuration and mode it sets.
                context.Installers.AddRange(SceneBuilder.Components<MonoInstaller>(gameObject,
                    "GlobalInstaller", "TellaDor.Services.GlobalServicesInstaller", "GlobalInputInstaller", "GlobalOutputInstaller",
                    "VehicleDatabaseInstaller", "ProductInstaller"));
                return gameObject;
            });
        }
    }
}
