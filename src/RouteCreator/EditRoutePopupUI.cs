using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// The popup that holds a route's edit panel (an EditRoutePanelController among its children).
    /// </summary>
    public class EditRoutePopupUI : MonoBehaviour
    {
        /// <summary>
        /// Closes the popup: it is destroyed at the end of the frame, with the panel it holds.
        /// </summary>
        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
