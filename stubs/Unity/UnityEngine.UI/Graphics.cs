// Stand-in for Unity UI (uGUI) rendering side: Canvas, CanvasScaler, GraphicRaycaster, RectMask2D, Graphic, Image,
// RawImage, Text and Outline. Nothing is drawn; the host reads their state to describe the screen.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>The nearest enabled canvas above this one, or null for a root canvas.</summary>
        internal Canvas ParentCanvas
        {
            get { for (var t = transform.parent; t != null; t = t.parent) if (t.GetComponent<Canvas>() is Canvas c && c.enabled) return c; return null; }
        }
        public bool isRootCanvas => ParentCanvas == null;
        public Canvas rootCanvas => ParentCanvas?.rootCanvas ?? this;
        /// <summary>A nested canvas sorts with its root unless it overrides sorting.</summary>
        internal int effectiveSortingOrder => isRootCanvas || overrideSorting ? sortingOrder : ParentCanvas.effectiveSortingOrder;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// This only holds its settings: unlike Unity's CanvasScaler, it never changes the scale of its
    /// canvas, whatever the mode or reference resolution.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        [SerializeField] private ScaleMode m_UiScaleMode;
        [SerializeField] private Vector2 m_ReferenceResolution = new(800, 600);
        [SerializeField] private ScreenMatchMode m_ScreenMatchMode;
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
    }

    /// <summary>
    /// Both classes are empty here. Unity's GraphicRaycaster finds the graphics under the pointer,
    /// and its RectMask2D clips its children. Here, GamePlayer works out the RectMask2D clipping
    /// itself when it describes the screen.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour { }
    public class RectMask2D : UIBehaviour { }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas { get { for (var t = transform; t != null; t = t.parent) if (t.GetComponent<Canvas>() is Canvas c && c.isActiveAndEnabled) return c; return null; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new(0, 0, 1, 1);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new(0, 0, 0, .5f);
        [SerializeField] private Vector2 m_EffectDistance = new(1, -1);
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
    }

    public class Outline : Shadow { }
}
