/*
 * Component that stores a texture offset and the renderer that OffsetTextureCreator writes it to.
 * The renderer is filled in from the object or its children when missing, and validation fails
 * without it.
 */
using UnityEngine;

namespace TellaDor.Graphics
{
    public class OffsetTextureDescriptor : BaseDescriptor
    {
        #region Private Serialized Varibales 
        [SerializeField, HideInInspector]
        private Vector2 _offsetColorMask = new Vector2(0, 0);
        [SerializeField, HideInInspector]
        private Renderer _renderer = null;
        #endregion

        public Vector2 OffsetColorMask { get { return _offsetColorMask; } set { _offsetColorMask = value; } }

        public Renderer Renderer { get { return _renderer; } set { _renderer = value; } }

        /// <summary>
        /// Editor callback that runs when the component is added or reset; it performs the renderer
        /// lookup.
        /// </summary>
        private void Reset()
        {
            GetRenderer();
        }
        /// <summary>
        /// Searches this object and its children only while no renderer is set, and returns null if
        /// none exists.
        /// </summary>
        public Renderer GetRenderer()
        {
            if (Renderer == null)
            {
                _renderer = GetComponentInChildren<Renderer>();
            }
            return Renderer;
        }

        #region Overrides BaseDescriptor 

        /// <summary>
        /// Fails while the renderer field is empty; otherwise the base descriptor's checks decide
        /// the result.
        /// </summary>
        public override bool ValidateDescriptor()
        {
            if (ObjectUtil.IsNull(_renderer))
            {
                ValidateMsg = "There is no renderer attached to ColorMaskDescriptor. Please fill";
                return false;
            }
            return base.ValidateDescriptor();
        }

        #endregion

        private void OnDestroy()
        {
        }
    }
}
