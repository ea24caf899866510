/*
 * Swaps a menu button's icon between its normal and hover sprites as the pointer enters and
 * leaves, resizing the image to the sprite's native size. Disabling the button resets the normal
 * sprite, so a hidden button reappears unhovered.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemButtonController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image icon;
    [SerializeField] private Image subpanelArrow;
    [SerializeField] private Sprite iconNormalSprite;
    [SerializeField] private Sprite iconHoverSprite;
    [SerializeField] private TextMeshProUGUI buttonText;

    public Image Icon
    {
        get { return icon; }
    }

    public Image SubpanelArrow
    {
        get { return subpanelArrow; }
    }

    public Sprite IconNormalSprite
    {
        get { return iconNormalSprite; }
        set { iconNormalSprite = value; }
    }

    public Sprite IconHoverSprite
    {
        get { return iconHoverSprite; }
        set { iconHoverSprite = value; }
    }

    public TextMeshProUGUI ButtonText
    {
        get { return buttonText; }
        set { buttonText = value; }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetIcon(IconHoverSprite);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetIcon(IconNormalSprite);
    }

    private void OnDisable()
    {
        SetIcon(IconNormalSprite);
    }

    private void SetIcon(Sprite sprite)
    {
        // A missing image or sprite leaves the icon as it is, so a button with no hover sprite
        // keeps its current icon.
        if (Icon != null && sprite != null)
        {
            Icon.sprite = sprite;
            Icon.SetNativeSize();
        }
    }
}
