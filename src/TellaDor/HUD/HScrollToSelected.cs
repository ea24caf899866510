/*
 * Keeps the selected item of a ScrollRect in view by easing the scroll position toward it each
 * frame. It also fades the up and down arrow images. Awake caches the scroll rect and viewport,
 * and OnEnable caches the content. Only a selected object that is a direct child of the content is
 * tracked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TellaDor.HUD
{
    [RequireComponent(typeof(ScrollRect))]
    public class HScrollToSelected : MonoBehaviour
    {
        // Declare variables.
        public float scrollSpeed = 10f;
        /// <summary>
        /// Cached in Awake; RequireComponent ensures it exists.
        /// </summary>
        private ScrollRect m_ScrollRect;
        private RectTransform m_RectTransform;
        /// <summary>
        /// Read in OnEnable, so replacing the ScrollRect content takes effect only after
        /// re-enabling.
        /// </summary>
        private RectTransform m_ContentRectTransform;
        /// <summary>
        /// Overwritten every frame with the current selection.
        /// </summary>
        private RectTransform m_SelectedRectTransform;

        public Image UpArrowContent;
        public Image DownArrowContent;

        void Awake()
        {
            m_ScrollRect = GetComponent<ScrollRect>();
            m_RectTransform = GetComponent<RectTransform>();
        }

        void OnEnable()
        {
            m_ContentRectTransform = m_ScrollRect.content;

        }

        private void Update()
        {
            UpdateScrollToSelected();
        }


        void UpdateScrollToSelected()
        {
            // Both early returns skip arrow updates too, so arrows keep their last fade while
            // nothing in the list is selected.
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;

            // No hay nada seleccionado o el seleccinado no es el content.
            if (currentSelected == null) return;
            if (currentSelected.transform.parent != m_ContentRectTransform.transform) return;
            m_SelectedRectTransform = currentSelected.GetComponent<RectTransform>();
            Vector3 localPosition = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;
            // Scrollable height; zero or negative means the content fits and no scrolling happens.
            float contentDifference = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;
            // Example: content 600, viewport 200, so the difference is 400; at normalized y 0.5,
            // normalizeY is 200. With item height 40, bottom limit is 380 and top limit 220.
            float selectedPosition = m_ContentRectTransform.rect.height - localPosition.y;
            float normalizeY = (m_ScrollRect.normalizedPosition.y * contentDifference);
            float panelLimitBottom = normalizeY - (m_SelectedRectTransform.rect.height / 2) + m_RectTransform.rect.height;
            float panelLimitTop = normalizeY + (m_SelectedRectTransform.rect.height / 2);
                
            // Lerp del scroll content
            if (contentDifference > 0f && selectedPosition > panelLimitBottom)
            {
                // Continuing the example, a selectedPosition of 430 gives newY 50 and scrollAmount
                // (200+50)/400 = 0.625.
                float newY = (selectedPosition - panelLimitBottom);
                // Converts the needed offset back to 0..1. Only content taller than the viewport
                // gets here, so the range is positive.
                float scrollAmount = ((normalizeY + newY) / (contentDifference));
                // Lerp moves a fraction scrollSpeed*deltaTime of the way each frame, clamped to 1,
                // so at 10 and 0.016s it covers 16 percent per frame. X is also pulled toward 0.
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, scrollAmount),
                    scrollSpeed * Time.deltaTime);
            }

            else if (contentDifference > 0f && selectedPosition < panelLimitTop)
            {
                // Negative here, so scrollAmount drops and the list scrolls the other way.
                float newY = selectedPosition - panelLimitTop;
                float scrollAmount = ((normalizeY + newY) / (contentDifference));
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, scrollAmount),
                    scrollSpeed * Time.deltaTime);
            }


            // Mostrar o no las flechas del scrollcontent
            //Comprobar si al scroll content le queda altura por privarse
            if (m_ContentRectTransform.anchoredPosition.y <= (m_SelectedRectTransform.rect.height) + (m_SelectedRectTransform.rect.height / 2))
            {
                // The up arrow fades out while the content offset is at most 1.5 item heights.
                UpArrowContent.CrossFadeAlpha(0, 0.4f, false);
                DownArrowContent.CrossFadeAlpha(1, 0.4f, false);
            }
            else 
            {
                UpArrowContent.CrossFadeAlpha(1, 0.4f, false);
                // Only reached when the up arrow is shown; the down arrow hides once the size is
                // below the offset plus 220.
                if (m_ContentRectTransform.sizeDelta.y <
                        (m_ContentRectTransform.localPosition.y + 220))
                {
                    DownArrowContent.CrossFadeAlpha(0, 0.4f, false);
                }
                else
                {
                    DownArrowContent.CrossFadeAlpha(1, 0.4f, false);
                }               
            }
           
          
        }
    }
}
