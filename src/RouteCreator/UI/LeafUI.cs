/*
 * Switches a UI leaf button's image between its current and hover sprites, and forwards clicks to
 * a serialized UnityEvent unless a develop panel is open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace RouteCreator.UI
{
    public class LeafUI : MonoBehaviour
    {
        protected internal Canvas Canvas { get; set; }
        public Sprite sprite;
        public Sprite normal;
        public Sprite hover;
        public Image image;
        [SerializeField] protected UnityEvent onClick;
        [Inject] private TMRuntimeMenu runtimeMenu;
        private void Awake()
        {
            SetSprite();
        }
        public void PointerEnter()
        {
            // The current sprite is saved as normal before switching to hover, so PointerExit
            // restores whatever was shown on entry.
            normal = sprite;
            SetSprite(hover);
        }

        public void PointerExit()
        {
            SetSprite(normal);
        }
        public void SetSprite(Sprite newSprite)
        {
            sprite = newSprite;
            SetSprite();
        }
        void SetSprite()
        {
            image.sprite = sprite;
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion q)
        {
            // Canvas must be set before this call, since the object is first reparented under it.
            transform.SetParent(Canvas.transform);
            transform.SetPositionAndRotation(pos, q);
        }

        public void HandleUIButtonClick()
        {
            if (runtimeMenu.IsAnyDevelopPanelOpen())
                return;
            onClick?.Invoke();
        }
    }
}
