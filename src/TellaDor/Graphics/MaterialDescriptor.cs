/*
 * Component that stores the color-mask setup that MaterialCreator applies. It holds four channels,
 * each with an enabled flag and a list of colors, plus the shared color index, the random flag,
 * tiling, offset and the target renderer. The renderer is found lazily on the object or its
 * children, and validation fails while it is missing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Graphics
{
    public class MaterialDescriptor : BaseDescriptor
    {
        #region Private Serialized Varibales 
        /// <summary>
        /// Serializable, so Unity saves each channel inline with the component.
        /// </summary>
        [System.Serializable]
        public class MaterialDescriptorChannel
        {
            [SerializeField]
            private bool _channelEnabled = false;

            /// <summary>
            /// These two fields are marked obsolete and hidden in the inspector, but SerializeField
            /// keeps them in the saved data.
            /// </summary>
            [SerializeField, System.Obsolete, HideInInspector]
            public bool _randomColorObsolete = false;
            [SerializeField, System.Obsolete, HideInInspector]
            public int _blockColorElementObsolete = 0;

            public bool ChannelEnabled { get { return _channelEnabled; } set { _channelEnabled = value; } }

            public List<Color> ColorMask { get { return _colorMask; } set { _colorMask = value; } }

            ~MaterialDescriptorChannel()
            {
                _colorMask.Clear();
                _colorMask = null;
            }
            [SerializeField]
            private List<Color> _colorMask = new List<Color>();
        }
        [SerializeField]
        private MaterialDescriptorChannel _rChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _gChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _bChannel = new MaterialDescriptorChannel();
        [SerializeField]
        private MaterialDescriptorChannel _aChannel = new MaterialDescriptorChannel();
        /// <summary>
        /// Hidden from the default inspector. MaterialCreator reads these values, and in random
        /// mode it overwrites _blockColorElement.
        /// </summary>
        [SerializeField, HideInInspector]
        private bool _randomColor = false;
        [SerializeField, HideInInspector]
        private int _blockColorElement = 0;
        /// <summary>
        /// Tiling starts at (1, 1) and offset at (0, 0).
        /// </summary>
        [SerializeField, HideInInspector]
        private Vector2 _tilingColorMask = new Vector2(1, 1);
        [SerializeField, HideInInspector]
        private Vector2 _offsetColorMask = new Vector2(0, 0);
        [SerializeField, HideInInspector]
        private Renderer _renderer = null;
        #endregion

        public MaterialDescriptorChannel RChannel { get { return _rChannel; } }

        public MaterialDescriptorChannel GChannel { get { return _gChannel; } }

        public MaterialDescriptorChannel BChannel { get { return _bChannel; } }

        public MaterialDescriptorChannel AChannel { get { return _aChannel; } }

        public bool RandomColor { get { return _randomColor; } set { _randomColor = value; } }

        public int BlockColorElement { get { return _blockColorElement; } set { _blockColorElement = value; } }

        public Vector2 TilingColorMask { get { return _tilingColorMask; } set { _tilingColorMask = value; } }

        public Vector2 OffsetColorMask { get { return _offsetColorMask; } set { _offsetColorMask = value; } }

        public Renderer Renderer { get { return _renderer; } set { _renderer = value; } }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so the renderer is
        /// filled in automatically there.
        /// </summary>
        private void Reset()
        {
            GetRenderer();
        }
        /// <summary>
        /// Searches this object and its children only while no renderer is set. Unity's == treats a
        /// destroyed renderer as null, so a destroyed one is looked up again. Returns null if no
        /// renderer is found.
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
        /// Checks the backing field directly, so validation does not trigger the lookup that
        /// GetRenderer would do.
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
