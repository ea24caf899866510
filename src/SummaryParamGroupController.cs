/*
 * Controls a collapsible group of summary parameters. A button can call ExpandOrCollapse to toggle
 * the content panel and swap its icon. On Start, the whole group hides itself when it has
 * parameters but none of them are active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SummaryParamGroupController : MonoBehaviour
{
    #region Public fields

    #endregion

    #region Private fields
    [SerializeField]
    private GameObject contentPanel;
    [SerializeField]
    private Sprite expandIcon;
    [SerializeField]
    private Sprite collapseIcon;
    [SerializeField]
    private Image expandCollapseImage;
    [SerializeField]
    private List<GameObject> groupParameters;

    #endregion

    #region UnityEvent API
    #endregion

    #region Public methods
    public void ExpandOrCollapse()
    {
        // The icon is picked from the state before the toggle: an open panel gets the expand icon
        // and is then closed.
        expandCollapseImage.sprite = contentPanel.activeSelf ? expandIcon : collapseIcon;
        contentPanel.SetActive(!contentPanel.activeSelf);
    }
    private void Start()
    {
        // An empty list keeps the group visible; hiding only happens when there is at least one
        // parameter and every one is inactive.
        if (groupParameters.Count > 0 && CountActiveChilds(groupParameters) == 0)
        {
            gameObject.SetActive(false);
        }
    }
    private int CountActiveChilds(List<GameObject> parameters)
    {
        int numActiveChilds = 0;
        // Checks activeSelf, so a parameter that is active itself but sits under an inactive
        // parent still counts.
        foreach(GameObject param in parameters)
        {
            if(param.activeSelf)
            {
                numActiveChilds++;
            }
        }
        return numActiveChilds;
    }
    #endregion

    #region Private methods
    #endregion
}
