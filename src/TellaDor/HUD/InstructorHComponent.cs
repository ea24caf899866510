/*
 * Base for collapsible instructor HUD categories. Availability is decided after base
 * initialization by the overridable CheckCategoryAvailability, which defaults to true. On show, an
 * unavailable category deactivates and destroys its root panel, while an available one wires its
 * category button to ShowOrHideComponent, which toggles the option objects and turns the opening
 * sprite by 180 degrees.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class InstructorHComponent : AbstractHComponent
    {
        /// <summary>
        /// Options start shown, so the first click hides them.
        /// </summary>
        private bool openingState = true;
        protected bool Available;
        private bool removed;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            CheckCategoryAvailability();
        }

        public override void ShowComponent(object screenData)
        {
            // An unavailable category destroys its root panel on its first show, so it cannot come
            // back later.
            if (!Available)
            {
                RemoveCategory();
                return;
            }

            if (ObjectUtil.IsNotNull(ComponentDescriptor.CategoryComponent))
            {
                // The listener is replaced on every show, so one click toggles exactly once.
                ComponentDescriptor.CategoryComponent.CategoryButton.onClick.RemoveListener(ShowOrHideComponent);
                ComponentDescriptor.CategoryComponent.CategoryButton.onClick.AddListener(ShowOrHideComponent);
            }
        }

        private void RemoveCategory()
        {
            if (removed)
            {
                return;
            }
            // Set before destroying so repeated shows do not destroy the panel twice.
            removed = true;
            ComponentDescriptor.RootPanel.gameObject.SetActive(false);
            Destroy(ComponentDescriptor.RootPanel.gameObject);
        }

        protected void ShowOrHideComponent()
        {
            openingState = !openingState;

            foreach (GameObject go in ComponentDescriptor.CategoryComponent.CategoryOptions)
            {
                go.SetActive(openingState);
            }

            // Rotating 180 degrees about the sprite's own position on each click means two clicks
            // restore its original orientation.
            ComponentDescriptor.CategoryComponent.OpeningSprite.rectTransform.
                RotateAround(ComponentDescriptor.CategoryComponent.OpeningSprite.rectTransform.position, Vector3.forward, 180.0f);
        }

        /// <summary>
        ///     Checks if this HUD Component is available.
        /// </summary>
        protected virtual void CheckCategoryAvailability()
        {
            Available = true;
        }
    }
}
