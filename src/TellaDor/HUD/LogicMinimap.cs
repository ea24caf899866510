using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The minimap's logic object in the minimap prefab: it carries the camera that renders the
    /// map from above. The minimap service places it over the scenery centre and sets the layers
    /// the camera draws; the minimap items and the vehicle relocation project through it.
    /// </summary>
    public partial class LogicMinimap : MonoBehaviour
    {
        [SerializeField] private Camera _minimapCamera;

        /// <summary>
        /// The UI rect the item icons are placed in; set by the minimap service from the panel.
        /// </summary>
        public RectTransform MMUIRoot { get; set; }

        /// <summary>
        /// The canvas of the minimap panel.
        /// </summary>
        public Canvas MapCanvas { get; set; }

        /// <summary>
        /// The region of the minimap panel used to drag it.
        /// </summary>
        public MinimapDragArea DragArea { get; set; }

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

        /// <summary>
        /// Called by the minimap service once MMUIRoot, MapCanvas and DragArea are set and the
        /// camera's layers are chosen, before any item is created. The items need nothing more than
        /// MMUIRoot and the camera, so there is nothing left to prepare here.
        /// </summary>
        public void Init()
        {
        }
    }
}
