/*
 * Holds the scene's Zenject DiContainer, filled in by injection.
 */
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger
{
    public class ScenePerformanceDebugger : MonoBehaviour
    {
        [Inject]
        public DiContainer sceneContainer;
    }
}
