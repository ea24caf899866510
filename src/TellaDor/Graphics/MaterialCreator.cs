/*
 * Applies a MaterialDescriptor's color-mask settings to its renderer through a
 * MaterialPropertyBlock, so the shared material asset is not changed for each object.
 * InitializeCreator does the work once. SetProperties reads the renderer's current block, writes
 * the channel flags, colors and tiling/offset vectors, and writes the block back. The block and
 * the mode are static and shared by every call, so each call first clears the block and stores the
 * mode that SetColor reads.
 */
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using System.Linq;
using UnityEngine;

namespace TellaDor.Graphics
{
    public class MaterialCreator : DescriptorCreators<MaterialDescriptor, MaterialCreator>, IDescriptorCreators
    {
        private static MaterialPropertyBlock _block = new MaterialPropertyBlock();
        private static Mode _mode;

        public bool Validate { get; set; }

        /// <summary>
        /// Either the creator's flag or the descriptor's flag stops a second run. Both flags are
        /// set before the properties are applied, so the descriptor is not processed again.
        /// </summary>
        public override void InitializeCreator(Mode mode)
        {
            if (_initialized || Descriptor.IsInitialized)
            {
                return;
            }

            _initialized = Descriptor.IsInitialized = true;
            SetProperties(Descriptor, mode);
        }

        public static void SetProperties(MaterialDescriptor descriptor, Mode mode)
        {
            _mode = mode;
            _block.Clear();
            // GetRenderer looks up a child renderer when none is assigned. The later
            // SetPropertyBlock uses the property directly, so it relies on this lookup having
            // filled it.
            descriptor.GetRenderer().GetPropertyBlock(_block);
            SetColor(descriptor, _block);
            SetOffset(descriptor, _block);
            descriptor.Renderer.SetPropertyBlock(_block);
        }

        private static void SetColor(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // A random color is picked only in Simulation or Editor mode; in any other mode the
            // stored BlockColorElement is kept.
            if (_mode.Equals(Mode.Simulation) || _mode.Equals(Mode.Editor))
            {
                if (descriptor.RandomColor)
                {
                    SetRandomColor(descriptor);
                }
            }
            SetEnabledVariables(descriptor, block);
            SetChannels(descriptor, block);
        }

        /// <summary>
        /// The index is drawn from the first enabled channel, checked in R, G, B, A order, and is
        /// then reused for every channel. Random.Range with ints excludes the upper bound, so a
        /// 4-color mask gives 0 to 3. With no channel enabled, the index is left as it was.
        /// </summary>
        private static void SetRandomColor(MaterialDescriptor descriptor)
        {
            if (descriptor.RChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = UnityEngine.Random.Range(0, descriptor.RChannel.ColorMask.Count);
            }
            else if (descriptor.GChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = UnityEngine.Random.Range(0, descriptor.GChannel.ColorMask.Count);
            }
            else if (descriptor.BChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = UnityEngine.Random.Range(0, descriptor.BChannel.ColorMask.Count);
            }
            else if (descriptor.AChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = UnityEngine.Random.Range(0, descriptor.AChannel.ColorMask.Count);
            }
        }

        private static void SetEnabledVariables(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // The shader receives each channel's enabled state as 1 or 0.
            block.SetFloat("_ChannelR", descriptor.RChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelG", descriptor.GChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelB", descriptor.BChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelA", descriptor.AChannel.ChannelEnabled ? 1 : 0);
        }

        private static void SetChannels(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // Disabled or empty channels are skipped. An index past the end of a channel's list
            // falls back to that channel's first color. For example, with BlockColorElement 3, a
            // 5-color list uses entry 3 and a 2-color list uses entry 0.
            if (descriptor.RChannel.ChannelEnabled && descriptor.RChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask0", descriptor.RChannel.ColorMask[descriptor.RChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.GChannel.ChannelEnabled && descriptor.GChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask1", descriptor.GChannel.ColorMask[descriptor.GChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.BChannel.ChannelEnabled && descriptor.BChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask2", descriptor.BChannel.ColorMask[descriptor.BChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.AChannel.ChannelEnabled && descriptor.AChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask3", descriptor.AChannel.ColorMask[descriptor.AChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
        }

        private static void SetOffset(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // The Vector2 values widen to Vector4 with z and w set to 0.
            block.SetVector("_TilingCM", descriptor.TilingColorMask);
            block.SetVector("_OffsetCM", descriptor.OffsetColorMask);
        }
    }
}
