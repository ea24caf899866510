/*
 * Swaps the background image between onSprite and offSprite to match the toggle's isOn state.
 * Start applies it once, and item controllers call ChangeBackground again after they change or
 * read the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemToggleController : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private Image background;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;

    void Start()
    {
        ChangeBackground();
    }

    public void ChangeBackground()
    {
        if (toggle.isOn)
        {
            background.sprite = onSprite;
        }
        else
        {
            background.sprite = offSprite;
        }
    }
}
