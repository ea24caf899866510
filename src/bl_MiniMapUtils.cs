using UnityEngine;

public static class bl_MiniMapUtils
{
    public static Vector3 CalculateMiniMapPosition(Vector3 viewPoint, RectTransform maxAnchor)
    {
        // Maps a 0–1 viewport point to coordinates centred on maxAnchor, e.g. x 0.25 on width 200
        // gives 0.25*200 - 100 = -50.
        viewPoint = new Vector2(viewPoint.x * maxAnchor.sizeDelta.x - maxAnchor.sizeDelta.x * 0.5f, viewPoint.y * maxAnchor.sizeDelta.y - maxAnchor.sizeDelta.y * 0.5f);
        return viewPoint;
    }

    public static bl_MiniMap GetMiniMap(int id = 0)
    {
        var minimaps = Object.FindObjectsOfType<bl_MiniMap>();
        // An id at or beyond the number of minimaps throws.
        return minimaps[id];
    }
}
