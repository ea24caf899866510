using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    /// <summary>
    /// Information popup of the editor: a coloured title with an icon, a subtitle and a content
    /// text. ShowPopup fills and opens it, ClosePopup hides it.
    /// </summary>
    public class InfoPopupController : MonoBehaviour
    {
        [SerializeField] private GameObject popup;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI subtitle;
        [SerializeField] private TextMeshProUGUI content;
        [SerializeField] private Image icon;

        /// <summary>
        /// Follows only ShowPopup and ClosePopup, not activation changes made elsewhere.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Only assigned parts are filled, so the prefab may leave out any of them. A null
        /// titleColor keeps the title's current colour; a null iconSprite empties the icon.
        /// </summary>
        public void ShowPopup(string titleText, string subtitleText, string contentText, Color? titleColor, Sprite iconSprite)
        {
            if (title != null)
            {
                title.text = titleText;
                if (titleColor.HasValue)
                {
                    title.color = titleColor.Value;
                }
            }
            if (subtitle != null)
            {
                subtitle.text = subtitleText;
            }
            if (content != null)
            {
                content.text = contentText;
            }
            if (icon != null)
            {
                icon.sprite = iconSprite;
            }
            Target.SetActive(true);
            IsOpen = true;
        }

        public void ClosePopup()
        {
            Target.SetActive(false);
            IsOpen = false;
        }

        /// <summary>
        /// Without an assigned popup, the controller shows and hides its own object.
        /// </summary>
        private GameObject Target
        {
            get { return popup != null ? popup : gameObject; }
        }
    }
}
