using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The minimap's logic object in the minimap prefab: it carries the camera that renders the
    /// map from above. The minimap service places it over the scenery centre and sets the layers
    /// the camera draws; the minimap items and the vehicle relocation project through it.
    /// </summary>
    public class LogicMinimap : MonoBehaviour
    {
        [SerializeField] private Camera _minimapCamera;

        /// <summary>
        /// The camera assigned in the prefab, or else the first one under this object.
        /// </summary>
        public Camera MinimapCamera
        {
            get
            {
                if (_minimapCamera == null)
                    _minimapCamera = GetComponentInChildren<Camera>(true);

                return _minimapCamera;
            }
        }
    }
}
