/*
 * Writes an OffsetTextureDescriptor's offset into the _ST vectors of four texture maps on its
 * renderer, through a shared MaterialPropertyBlock that is cleared on each call. InitializeCreator
 * runs once per descriptor and logs a warning if it is called again.
 */
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Graphics
{
    public class OffsetTextureCreator : DescriptorCreators<OffsetTextureDescriptor, OffsetTextureCreator>, IDescriptorCreators
    {
        private static MaterialPropertyBlock _block = new MaterialPropertyBlock();
        /// <summary>
        /// x and y stay at a tiling of 1; only z and w are replaced with the descriptor's offset on
        /// each call.
        /// </summary>
        private static Vector4 _tilingOffset = new Vector4(1, 1, 0, 0);

        public bool Validate { get; set; }

        public override void InitializeCreator(Mode mode)
        {
            if (_initialized || Descriptor.IsInitialized)
            {
                Debug.LogWarning(string.Format("El descriptor {0} de {1} se está intentando inicializar y ya está inicializado", Descriptor, Descriptor.gameObject));
                return;
            }

            _initialized = Descriptor.IsInitialized = true;
            SetProperties(Descriptor, mode);
        }

        public static void SetProperties(OffsetTextureDescriptor descriptor, Mode mode)
        {
            _block.Clear();
            descriptor.GetRenderer().GetPropertyBlock(_block);
            SetOffset(descriptor, _block);
            descriptor.Renderer.SetPropertyBlock(_block);
        }

        private static void SetOffset(OffsetTextureDescriptor descriptor, MaterialPropertyBlock block)
        {
            // In Unity's _ST convention, x and y scale the texture and z and w shift it. An offset
            // of (0.5, 0) therefore gives (1, 1, 0.5, 0) for all four maps.
            _tilingOffset.z = descriptor.OffsetColorMask.x;
            _tilingOffset.w = descriptor.OffsetColorMask.y;
            block.SetVector("_BaseColorMap_ST", _tilingOffset);
            block.SetVector("_MAOHSMap_ST", _tilingOffset);
            block.SetVector("_NormalMap_ST", _tilingOffset);
            block.SetVector("_EmissionMap_ST", _tilingOffset);
        }
    }
}
