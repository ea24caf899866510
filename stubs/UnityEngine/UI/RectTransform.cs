// Stand-in for Unity's RectTransform, RectTransformUtility, Canvas, CanvasGroup, CanvasRenderer, Font and the text/canvas enums.

namespace UnityEngine
{
    /// <summary>
    /// ScreenSpaceCamera (1) is absent here; Unity defines it.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, WorldSpace = 2 }
    /// <summary>
    /// Only UpperLeft (0) exists here; Unity has nine anchors.
    /// </summary>
    public enum TextAnchor { UpperLeft }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector3 m_Written;
        Transform m_Parent;
        bool m_Synced;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Sync(); m_AnchorMin = value; Changed(); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Sync(); m_AnchorMax = value; Changed(); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Sync(); m_SizeDelta = value; Changed(); } }
        public Vector2 anchoredPosition { get { Sync(); return m_AnchoredPosition; } set { m_AnchoredPosition = value; Changed(); } }

        public Vector2 offsetMin
        {
            get { Sync(); return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 o = offsetMin, d = new Vector2(value.x - o.x, value.y - o.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + d.x * (1f - m_Pivot.x), m_AnchoredPosition.y + d.y * (1f - m_Pivot.y));
                Changed();
            }
        }

        public Vector2 offsetMax
        {
            get { Sync(); return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 o = offsetMax, d = new Vector2(value.x - o.x, value.y - o.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + d.x * m_Pivot.x, m_AnchoredPosition.y + d.y * m_Pivot.y);
                Changed();
            }
        }

        Rect ParentRect
        {
            get { RectTransform p = parent as RectTransform; return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // The point of the parent's rect that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        // Takes up a localPosition set from outside (position, SetParent keeping the world position) into anchoredPosition;
        // under a new parent with the local values kept, anchoredPosition stays and localPosition follows it.
        void Sync()
        {
            Vector3 p = localPosition;
            Transform par = parent;
            if (!m_Synced || p.x != m_Written.x || p.y != m_Written.y)
            {
                Vector2 a = AnchorReference();
                m_AnchoredPosition = new Vector2(p.x - a.x, p.y - a.y);
                m_Written = p; m_Synced = true; m_Parent = par;
            }
            else if (par != m_Parent) Changed();
        }

        void Changed()
        {
            Vector2 a = AnchorReference();
            Vector3 p = localPosition;
            localPosition = m_Written = new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, p.z);
            m_Synced = true; m_Parent = parent;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            Sync();
            if (vertical)
            {
                m_AnchorMin.y = m_AnchorMax.y = a; m_SizeDelta.y = size;
                m_AnchoredPosition.y = end ? -inset - size * (1f - m_Pivot.y) : inset + size * m_Pivot.y;
            }
            else
            {
                m_AnchorMin.x = m_AnchorMax.x = a; m_SizeDelta.x = size;
                m_AnchoredPosition.x = end ? -inset - size * (1f - m_Pivot.x) : inset + size * m_Pivot.x;
            }
            Changed();
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements."); return; }
            Sync();
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            Vector3[] c = new Vector3[4];
            rect.GetWorldCorners(c);
            return screenPoint.x >= c[0].x && screenPoint.x <= c[2].x && screenPoint.y >= c[0].y && screenPoint.y <= c[2].y;
        }

    }

    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int targetDisplay { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }
}
