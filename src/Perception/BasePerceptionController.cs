/*
 * Base for perception components, with an empty overridable tunnel hook.
 */
using UnityEngine;

namespace Perception
{
    public abstract class BasePerceptionController : MonoBehaviour
    {
        public virtual void OnTunnel(bool forceOut = false) { }
    }
}
