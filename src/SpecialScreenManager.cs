/*
 * Keeps at most one live instance per special screen id. ShowScreen instantiates the prefab from
 * the database on first use, injects it through the Zenject container, parents and places it under
 * this canvas and forwards parameters. HideScreen and HideAll destroy instances and remove them
 * from the cache. Initialize and ConfigurableSetting must be set before ShowScreen.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class SpecialScreenManager : MonoBehaviour
{
    private readonly Dictionary<SpecialScreenID, GameObject> showingScreens = new Dictionary<SpecialScreenID, GameObject>();

    public SpecialScreenDatabase ddbb;

    public SpecialScreenConfigurableSetting ConfigurableSetting { get; set; }

    private DiContainer container;
    private bool multiDisplay;
    private int numLogicScreens;

    public void Initialize(DiContainer container, bool multiDisplay, int numLogicScreens)
    {
        this.container = container;
        this.multiDisplay = multiDisplay;
        this.numLogicScreens = numLogicScreens;
    }

    public void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height, params object[] optionals)
    {
        GameObject gameObject = GetOrInstantiate(id);
        GetComponent<Canvas>().targetDisplay = this.multiDisplay ? ConfigurableSetting.targetDisplay : 0;
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        // With a single display, logic screens share display 0 side by side, so x is offset by the
        // target's slot. For example, width 1920, 3 logic screens and target 2 give 2*1920/3 =
        // 1280 plus xPos.
        float xOffsetPos = this.multiDisplay ? xPos : ConfigurableSetting.targetDisplay * Screen.width / numLogicScreens + xPos;
        SetSizeAndPosition(rectTransform, xOffsetPos, yPos, width, height);
        SetParams(optionals, gameObject);
    }

    private GameObject GetOrInstantiate(SpecialScreenID id)
    {
        if (!showingScreens.ContainsKey(id))
        {
            // Later calls with the same id reuse this instance; they only reposition it and resend
            // the parameters.
            showingScreens[id] = Instantiate(ddbb.GetScreen(id).screenGo);
            container.InjectGameObject(showingScreens[id]);
        }
        return showingScreens[id];
    }

    private void SetSizeAndPosition(RectTransform rectTransform, float xPos, float yPos, float width, float height)
    {
        rectTransform.SetParent(transform);
        // Zero anchors pin the rect to the parent's bottom-left corner, so the position is
        // measured from there.
        rectTransform.anchorMax = Vector2.zero;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchoredPosition = new Vector3(xPos, yPos, 0);
        rectTransform.sizeDelta = new Vector2(width, height);
        rectTransform.localScale = Vector3.one;
    }

    private static void SetParams(object[] optionals, GameObject go)
    {
        // Inactive children are searched too; a prefab without a SpecialScreen simply gets no
        // parameters.
        SpecialScreen screen = go.GetComponentInChildren<SpecialScreen>(true);
        if (screen != null)
        {
            screen.SetParams(optionals);
        }
    }

    public void HideScreen(SpecialScreenID id)
    {
        if (!showingScreens.ContainsKey(id))
        {
            return;
        }
        // Unity defers Destroy to the end of the frame, but the id is freed at once so a new
        // ShowScreen instantiates afresh.
        Destroy(showingScreens[id].gameObject);
        showingScreens.Remove(id);
    }

    public void HideAll()
    {
        foreach (GameObject go in showingScreens.Values)
        {
            Destroy(go);
        }
        showingScreens.Clear();
    }
}
