/*
 * Each frame, resizes this RectTransform so it is one grid cell high and one cell wide per child.
 * With three children and 100x50 cells the panel becomes 300x50.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelScaler : MonoBehaviour
{

    GridLayoutGroup _gridLayoutGroup;
    RectTransform _rectTransform;

    int _numChild;
    Vector2 _size;

    void Awake()
    {
        _gridLayoutGroup = GetComponent<GridLayoutGroup>();
        _rectTransform = GetComponent<RectTransform>();

    }

    private void Update()
    {
        // childCount includes inactive children, and the grid's spacing and padding are not added
        // to the width.
        _numChild = transform.childCount;
        _size = new Vector2(_gridLayoutGroup.cellSize.x * _numChild, _gridLayoutGroup.cellSize.y);
        _rectTransform.sizeDelta = _size;
    }
}
