using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Side window of the camera windows: one toggle per named layer to switch it in or out of the
    /// picked camera's culling mask. It is drawn next to the window that shows it.
    /// </summary>
    public class LayersWindow : MonoBehaviour
    {
        private const float Width = 200f;

        private Camera _camera;
        private Rect _position = new Rect(0, 0, Width, 400);
        private Vector2 _scroll;

        public void SetCamera(Camera camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Draws the window to the right of the owner's rect, under the given IMGUI id.
        /// </summary>
        public void Show(Rect ownerPosition, int windowId)
        {
            if (_camera == null)
                return;
            _position.x = ownerPosition.x + ownerPosition.width;
            _position.y = ownerPosition.y;
            _position = GUILayout.Window(windowId, _position, DrawLayers, "Layers " + _camera.name);
        }

        private void DrawLayers(int id)
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            for (int layer = 0; layer < 32; layer++)
            {
                string layerName = LayerMask.LayerToName(layer);
                if (string.IsNullOrEmpty(layerName))
                    continue;
                bool visible = (_camera.cullingMask & (1 << layer)) != 0;
                bool toggled = GUILayout.Toggle(visible, layer + ": " + layerName);
                if (toggled != visible)
                    _camera.cullingMask ^= 1 << layer;
            }
            GUILayout.EndScrollView();
        }
    }
}
