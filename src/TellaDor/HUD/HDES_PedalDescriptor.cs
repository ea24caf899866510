/*
 * Base pedal descriptor: a label, a fill image, a neutral colour, a target transform with up and
 * down RectTransforms, and target, right and wrong colours. The accelerator, brake, clutch and
 * steer descriptors all derive from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PedalDescriptor : AbstractHComponentDescriptor
    {
        public Text Text;
        public Image FillImage;
        public Color NeutralColor;
        public Transform TargetTransform;
        public RectTransform UpTargetTransform;
        public RectTransform DownTargetTransform;
        public Color TargetColor;
        public Color RightColor;
        public Color WrongColor;

        public bool HasTarget = true;
    }
}
