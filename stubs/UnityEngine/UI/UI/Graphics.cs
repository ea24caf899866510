// Stand-in for Unity's UnityEngine.UI graphics: Graphic, Image, RawImage, Text, the raycaster, the canvas scaler and the layout components.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        CanvasRenderer m_CanvasRenderer;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        Material m_Material;
        static Material s_DefaultUI;
        public static Material defaultGraphicMaterial { get { if (s_DefaultUI == null) s_DefaultUI = new Material((Shader)null) { name = "Default UI Material" }; return s_DefaultUI; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; SetMaterialDirty(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
                if (m_CanvasRenderer == null && gameObject != null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }
        /// <summary>
        /// This is empty in this stub, so nothing is rebuilt; Unity queues the graphic for a canvas
        /// rebuild.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
        /// <summary>
        /// The color is set at once in this stub, and duration and ignoreTimeScale are ignored;
        /// Unity tweens the color over the duration.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer cr = canvasRenderer;
            if (cr == null || (!useRGB && !useAlpha)) return;
            Color c = cr.GetColor();
            cr.SetColor(new Color(useRGB ? targetColor.r : c.r, useRGB ? targetColor.g : c.g, useRGB ? targetColor.b : c.b, useAlpha ? targetColor.a : c.a));
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CanvasRenderer cr = canvasRenderer; if (cr != null) cr.SetAlpha(alpha); }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;
        Sprite m_OverrideSprite;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get; set; }
        public override void SetNativeSize()
        {
            if (texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0 }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0 }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }

        protected virtual void Update() { Handle(); }
        /// <summary>
        /// This is empty here, so the canvas scale factor never changes; Unity sets it from the
        /// scale mode on every update.
        /// </summary>
        protected virtual void Handle() { }
    }

    public interface ILayoutElement
    {
    }

    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        public RectOffset padding { get; set; } = new RectOffset();
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }

        // The active children that take part in the layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                if (transform == null) return list;
                foreach (Transform t in transform)
                {
                    RectTransform r = t as RectTransform;
                    if (r == null || !r.gameObject.activeInHierarchy) continue;
                    ILayoutIgnorer ig = r.GetComponent<ILayoutIgnorer>();
                    if (ig == null || !ig.ignoreLayout) list.Add(r);
                }
                return list;
            }
        }

        protected static float Size(RectTransform r, int axis)
        {
            LayoutElement e = r.GetComponent<LayoutElement>();
            float pref = e == null ? -1f : axis == 0 ? e.preferredWidth : e.preferredHeight;
            return pref >= 0f ? pref : axis == 0 ? r.rect.width : r.rect.height;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool reverseArrangement { get; set; }

        // Lays the children along the axis one after another; across it they fill the inner size when controlled and expanded.
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            RectTransform self = rectTransform;
            if (self == null) return;
            List<RectTransform> kids = rectChildren;
            if (reverseArrangement) kids.Reverse();
            float inner = axis == 0 ? self.rect.width - padding.horizontal : self.rect.height - padding.vertical;
            float pos = axis == 0 ? padding.left : padding.top;
            RectTransform.Edge edge = axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top;
            foreach (RectTransform r in kids)
            {
                float size = Size(r, axis);
                if ((axis == 1) == isVertical)
                {
                    // Along the layout axis, children keep their own size in this stub. Unity also
                    // shares out leftover space when the child size is controlled and
                    // force-expanded.
                    r.SetInsetAndSizeFromParentEdge(edge, pos, size);
                    pos += size + spacing;
                }
                else
                {
                    bool fill = axis == 0 ? childControlWidth && childForceExpandWidth : childControlHeight && childForceExpandHeight;
                    r.SetInsetAndSizeFromParentEdge(edge, pos, fill ? inner : size);
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { FixedColumnCount = 1, FixedRowCount = 2 }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        int m_ConstraintCount = 2;
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value < 1 ? 1 : value; } }

        // Cells fill rows from the upper left.
        int Columns(int count)
        {
            if (constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
            if (constraint == Constraint.FixedRowCount) return Math.Max(1, (count + m_ConstraintCount - 1) / m_ConstraintCount);
            float w = rectTransform == null ? 0f : rectTransform.rect.width - padding.horizontal;
            return Math.Max(1, (int)Math.Floor((w + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }

        public override void SetLayoutHorizontal()
        {
            List<RectTransform> kids = rectChildren;
            int cols = Columns(kids.Count);
            for (int i = 0; i < kids.Count; i++) kids[i].SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, padding.left + (i % cols) * (cellSize.x + spacing.x), cellSize.x);
        }

        public override void SetLayoutVertical()
        {
            List<RectTransform> kids = rectChildren;
            int cols = Columns(kids.Count);
            for (int i = 0; i < kids.Count; i++) kids[i].SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, padding.top + (i / cols) * (cellSize.y + spacing.y), cellSize.y);
        }
    }
}
