using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// What the test classes share about the running world: clearing what a former test left, the project container and
    /// the simulator FSM.
    /// </summary>
    internal static class PlayerWorld
    {
        /// <summary>
        /// Destroys every root object a former test left (their scripts' OnDestroy close their sockets).
        /// </summary>
        public static void DestroyRoots()
        {
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
            {
                try { UnityEngine.Object.DestroyImmediate(root); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Destroys the project context a former test left (its services close what they opened, e.g. the UDP port).
        /// </summary>
        public static void DestroyProjectContext()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers in order),
        /// in a fresh world: what a former test left is destroyed first.
        /// </summary>
        public static DiContainer ProjectContainer()
        {
            DestroyRoots();
            DestroyProjectContext();
            FrameLoop.Reset();
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            Player.Prefabs.Register();
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// The simulator's FSM ("Simulator"), once the start has made it.
        /// </summary>
        public static PlayMakerFSM SimulatorFsm()
        {
            return PlayMakerFSM.FsmList.FirstOrDefault(f => f.FsmName == "Simulator");
        }
    }
}
