/*
 * Every frame, copies only the alpha of the source Graphic's color onto the target Graphic,
 * keeping the target's RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicAlphaColorCopier : MonoBehaviour 
{
    [SerializeField]
    private Graphic fromGraphic;
    [SerializeField]
    private Graphic toGraphic;

    // Update is called once per frame
    void Update () 
    {
        Color color = toGraphic.color;
        color.a = fromGraphic.color.a;
        toGraphic.color = color;
    }
}
