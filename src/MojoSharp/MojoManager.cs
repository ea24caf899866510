using MojoSharp.Machine;
using UnityEngine;

namespace MojoSharp
{
    /// <summary>
    /// Sits beside the training-manager scene service: holds the exercise's script context and the
    /// main-thread helper on which script classes queue their work. Virtual machines find it in the
    /// scene when they start.
    /// </summary>
    public class MojoManager : MonoBehaviour
    {
        public MainThreadHelper mainThreadHelper;

        public Context.Context Context { get; private set; }

        private void Awake()
        {
            Context = new Context.Context();
            Context.Init();

            if (mainThreadHelper == null)
            {
                mainThreadHelper = GetComponent<MainThreadHelper>();
            }

            if (mainThreadHelper == null)
            {
                mainThreadHelper = gameObject.AddComponent<MainThreadHelper>();
            }
        }

        private void OnDestroy()
        {
            Context?.Destroy();
        }
    }
}
