// A stand-in for the Unity engine: the UI graphics, scaler and raycaster.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { PreRender }

    /// <summary>
    /// Marked dirty on enable and on size change; the frame's rebuild fills a vertex helper through
    /// OnPopulateMesh and hands the mesh and material to the canvas renderer.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;

        [SerializeField]
        protected Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;
        [SerializeField]
        protected Material m_Material;
        private bool verticesDirty, materialDirty;

        public Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
        public virtual Material defaultMaterial => defaultGraphicMaterial ??= new Material("Default UI Material");
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { m_Material = value; SetMaterialDirty(); } }

        /// <summary>
        /// Returns the plain rect. Unity's Graphic rounds it to whole pixels when the canvas is
        /// pixel perfect and not in world space.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty()
        {
            verticesDirty = true;
            if (!StandIn.dirtyGraphics.Contains(this)) StandIn.dirtyGraphics.Add(this);
        }

        public virtual void SetMaterialDirty()
        {
            materialDirty = true;
            if (!StandIn.dirtyGraphics.Contains(this)) StandIn.dirtyGraphics.Add(this);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (verticesDirty) UpdateGeometry();
            if (materialDirty) UpdateMaterial();
            verticesDirty = materialDirty = false;
        }

        protected virtual void UpdateGeometry()
        {
            var helper = new VertexHelper();
            var mesh = new Mesh();
            OnPopulateMesh(helper);
            helper.FillMesh(mesh);
            canvasRenderer.SetMesh(mesh);
        }

        protected virtual void UpdateMaterial() => canvasRenderer.SetMaterial(material, 0);

        /// <summary>
        /// A quad of the rect, in the colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect area = GetPixelAdjustedRect();
            vh.Clear();
            foreach (Vector2 corner in new[] { area.min, new Vector2(area.xMin, area.yMax), area.max, new Vector2(area.xMax, area.yMin) })
                vh.AddVert(new UIVertex { position = corner, color = m_Color });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnRectTransformDimensionsChange() => SetVerticesDirty();
        protected override void OnTransformParentChanged() => SetAllDirty();
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Draws the whole rect as one plain quad whatever its type or fill amount. Unity's Image, for
    /// example, draws only part of the rect for Filled below a fill amount of 1.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField]
        private Type m_Type;
        [SerializeField]
        private float m_FillAmount = 1;

        public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private int m_MinSize = 10, m_MaxSize = 40;
        private readonly TextGenerator cachedTextGenerator = new TextGenerator();

        public Font font { get => m_Font; set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); } }
        public int resizeTextMinSize { get => m_MinSize; set => m_MinSize = value; }
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (m_Text == (value ?? "")) return;
                m_Text = value ?? "";
                SetVerticesDirty();
            }
        }

        public virtual float preferredWidth => new TextGenerator().GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float preferredHeight => new TextGenerator().GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform.rect.width, 0)));

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { font = font, fontSize = fontSize, generationExtents = extents };

        /// <summary>
        /// Leaves the vertex helper empty, so no glyph quads reach the mesh. Unity's Text fills it
        /// with the generated characters.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            cachedTextGenerator.PopulateWithErrors(m_Text, GetGenerationSettings(rectTransform.rect.size), gameObject);
        }
    }

    /// <summary>
    /// An empty class here: unlike Unity's Button, it has no onClick and is not a Selectable.
    /// </summary>
    public class Button : UIBehaviour
    {
    }

    /// <summary>
    /// Scales its root canvas on enable and each frame: screen-size mode calls
    /// HandleScaleWithScreenSize, the other modes a constant factor.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField]
        private ScaleMode m_UiScaleMode;
        [SerializeField]
        protected float m_ReferencePixelsPerUnit = 100;
        [SerializeField]
        protected float m_ScaleFactor = 1;
        [SerializeField]
        protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField]
        protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField]
        protected float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update() => Handle();

        protected virtual void Handle()
        {
            if (!GetComponent<Canvas>().isRootCanvas) return;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                HandleScaleWithScreenSize();
                return;
            }
            // ConstantPhysicalSize also lands here with the fixed factor. Unity works out that
            // mode's factor from the screen's dpi.
            SetScaleFactor(m_ScaleFactor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleScaleWithScreenSize()
        {
            float width = Screen.width / m_ReferenceResolution.x, height = Screen.height / m_ReferenceResolution.y;
            float factor = m_ScreenMatchMode == ScreenMatchMode.Expand ? Mathf.Min(width, height)
                : m_ScreenMatchMode == ScreenMatchMode.Shrink ? Mathf.Max(width, height)
                : Mathf.Pow(2, Mathf.Lerp(Mathf.Log(width, 2), Mathf.Log(height, 2), m_MatchWidthOrHeight));
            SetScaleFactor(factor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor) => GetComponent<Canvas>().scaleFactor = scaleFactor;
        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit) => GetComponent<Canvas>().referencePixelsPerUnit = referencePixelsPerUnit;
    }

    /// <summary>
    /// Hits the canvas's active graphics that are raycast targets and hold the point, topmost (last
    /// drawn) first.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera camera = GetComponent<Canvas>().worldCamera;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            // Reverse child order stands in for draw depth, and each result holds only the game
            // object. Unity sorts hits by depth and also fills in the module, distance and
            // indices.
            for (int i = graphics.Length - 1; i >= 0; i--)
                if (graphics[i].isActiveAndEnabled && graphics[i].raycastTarget && RectTransformUtility.RectangleContainsScreenPoint(graphics[i].rectTransform, eventData.position, camera))
                    resultAppendList.Add(new RaycastResult { gameObject = graphics[i].gameObject });
        }
    }
}
