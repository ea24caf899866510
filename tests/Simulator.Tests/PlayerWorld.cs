using System;
using System.Linq;
using UnityEngine;

namespace Simulator.Tests
{
    /// <summary>
    /// What the test classes share about the running world: clearing what a former test left, and the simulator FSM.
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
        /// The simulator's FSM ("Simulator"), once the start has made it.
        /// </summary>
        public static PlayMakerFSM SimulatorFsm()
        {
            return PlayMakerFSM.FsmList.FirstOrDefault(f => f.FsmName == "Simulator");
        }
    }
}
