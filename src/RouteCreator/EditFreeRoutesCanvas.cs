using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// Pop-up panel for editing a selected free route node.
    /// </summary>
    public class EditFreeRoutesCanvas : MonoBehaviour
    {
        public class EditFreeRouteCanvasFactory : Factory<EditFreeRoutesCanvas> { }
    }
}
