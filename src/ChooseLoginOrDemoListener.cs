/*
 * Highlights whichever of two choices is hovered by setting its sprite's alpha to 1 and the
 * other's to 0.5. Any other object dims both sprites to 0.5. On enable, the login button becomes
 * the selected object of the current event system, so keyboard or controller navigation starts
 * there.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ChooseLoginOrDemoListener : MonoBehaviour
{
    public GameObject loginButton;
    public Image loginSprite;

    public GameObject demoButton;
    public Image demoSprite;

    void HandleOnHover(GameObject go, bool state)
    {
        if (go == loginButton)
        {
            // Color is a struct, so a copy is edited and written back; assigning
            // loginSprite.color.a directly would not compile.
            Color tempColor = loginSprite.color;
            tempColor.a = 1f;
            loginSprite.color = tempColor;

            tempColor = demoSprite.color;
            tempColor.a = .5f;
            demoSprite.color = tempColor;
        }
        else if(go == demoButton)
        {
            Color tempColor = demoSprite.color;
            tempColor.a = 1f;
            demoSprite.color = tempColor;

            tempColor = loginSprite.color;
            tempColor.a = .5f;
            loginSprite.color = tempColor;
        }
        else
        {
            Color tempColor = demoSprite.color;
            tempColor.a = .5f;
            demoSprite.color = tempColor;

            tempColor = loginSprite.color;
            tempColor.a = .5f;
            loginSprite.color = tempColor;
        }
    }

    private void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(loginButton);
    }

    private void OnDisable()
    {
        
    }
}
