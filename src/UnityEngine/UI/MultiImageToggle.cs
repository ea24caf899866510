/*
 * A Toggle that tints every Graphic under its targetGraphic on each state change, with the target
 * getting the state color and all other Graphics a paired color. A checkmark graphic placed under
 * the target is recolored too. Only ColorTint is supported, and colors are assigned directly
 * rather than faded.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    public class MultiImageToggle : Toggle
    {
        /// <summary>
        /// Cached on first access and never rebuilt, so later children are not tinted.
        /// </summary>
        private Graphic[] m_graphics;

        protected Graphic[] Graphics
        {
            get
            {
                if (m_graphics == null)
                {
                    // Includes Graphics on targetGraphic's own GameObject as well as its
                    // descendants.
                    m_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
                }
                return m_graphics;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            Color targetColor;
            Color invertedTargetColor;

            // Normal and Highlighted swap colors between target and others; Pressed pairs with
            // Highlighted. Any unlisted state turns everything black.
            switch (state)
            {
                case SelectionState.Normal:
                    targetColor = colors.normalColor;
                    invertedTargetColor = colors.highlightedColor;
                    break;
                case SelectionState.Highlighted:
                    targetColor = colors.highlightedColor;
                    invertedTargetColor = colors.normalColor;
                    break;
                case SelectionState.Pressed:
                    targetColor = colors.pressedColor;
                    invertedTargetColor = colors.highlightedColor;
                    break;
                case SelectionState.Disabled:
                    targetColor = colors.disabledColor;
                    invertedTargetColor = colors.disabledColor;
                    break;
                default:
                    targetColor = Color.black;
                    invertedTargetColor = Color.black;
                    break;
            }

            // Skipped while inactive, so no exception is thrown for an unsupported transition
            // then.
            if (gameObject.activeInHierarchy)
            {
                if (transition == Transition.ColorTint)
                {
                    ColorTween(targetColor * colors.colorMultiplier, invertedTargetColor * colors.colorMultiplier, instant);
                }
                else
                {
                    // Any transition other than ColorTint throws once the object is active.
                    throw new NotSupportedException();
                }
            }
        }

        void ColorTween(Color targetColor, Color invertedTargetColor, bool instant)
        {
            // Returns before Graphics is read, since building it needs targetGraphic.
            if (targetGraphic == null)
                return;

            foreach (var graphic in Graphics)
            {
                // Only the target itself gets the state color; every other collected Graphic gets
                // the paired one.
                if (graphic == targetGraphic)
                    graphic.color = targetColor;
                else
                {
                    graphic.color = invertedTargetColor;
                }
            }

        }
    }
}
