/*
 * Inspector settings for a control that moves along ButtonAxis between a bottom pair and a top
 * pair, plus a renderer and a colour for feedback. Its Handler names the component class built for
 * it.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public sealed class VehicleMovableAxisContinousDescriptor : VehicleMovableDescriptor
    {
        public override Type Handler => typeof(VehicleMovableAxisContinousComponent);

        public Axis ButtonAxis = Axis.Y;

        [SerializeField] 
        public FloatPair TopValue = new FloatPair(0.0f, 0.0f);
        
        [SerializeField]
        public FloatPair BottomValue = new FloatPair(0.0f, 0.0f);

        [SerializeField] 
        public Renderer FeedbackRenderer;
        
        [SerializeField]
        public Color FeedbackColor;
    }
}
