/*
 * Holds only a layer mask and, lacking CreateAssetMenu, has no asset-menu entry.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class MinimapSetting : ScenerySetting
    {
        public LayerMask MinimapLayers;
    }
}
