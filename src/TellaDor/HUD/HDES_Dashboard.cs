/*
 * Base dial descriptor, extended by the speedometer and tachometer descriptors. It holds needle
 * and template transforms, day and night label colours behind a flag, and target transforms behind
 * _hasTarget.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_Dashboard : AbstractHComponentDescriptor        
    {
        public Transform _needleTransform;
        public Transform _valueLabelTemplateTransform;
        public Transform _separatorsTemplateTransform;

        public bool _changeDaytimeColor = false;
        public Color _labelColorDay;
        public Color _labelColorNight;

        public bool _hasTarget;
        public Transform TargetTransform;
        public Transform TargetUpTransform;
        public Transform TargetDownTransform;
    }
}
