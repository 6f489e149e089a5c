/*
 * Drives the interface components through StandIn, one scene per test. Each test builds game
 * objects and rect transforms in code, loads a component with its serialised fields set by name,
 * runs one or more frames and checks what the component left behind: camera rects, canvas
 * materials and meshes, raycast hits or raised events. Positions are given as anchored offsets
 * inside a canvas and checked as screen points. The cases treat an offset of (0, 0) as the screen
 * point (960, 540). StandIn is cleared before and after each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DallaVo.Ui;
using Template.DalmevanHelper;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using GraphicRaycaster = DallaVo.Ui.GraphicRaycaster;
using SkewMode = DallaVo.Ui.SkewImage.SkewMode;
using Side = DallaVo.Ui.SkewImage.UniformSide;
using MatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode;

namespace Tests;

public class ComponentTests : System.IDisposable
{
    /// <summary>
    /// Fixes the scaler's starting values so the scaling cases have known numbers. Against the 1440
    /// by 1280 test screen, the 720 by 1280 reference resolution gives a width factor of 2 and a
    /// height factor of 1.
    /// </summary>
    class TestScaler : NeonCanvasScaler
    {
        public override ScaleValues DefaultScaleValues => new(4, 0.8f, 10, 1.4f, 5.5f);
        public override Vector2 DefaultReferenceResolution => new(720, 1280);
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so clearing here and in Dispose keeps one test's
    /// engine state out of the next.
    /// </summary>
    public ComponentTests() => StandIn.Clear();

    public void Dispose()
    {
        // The filter is static and outlives the test that set it; without this reset, a reversed
        // hit order would carry into later raycaster tests.
        GraphicRaycaster.filterRaycastArrayDelegate = null;
        StandIn.Clear();
    }

    /// <summary>
    /// The second Prepend puts RectTransform ahead of Canvas, so the components are added as
    /// RectTransform, then Canvas, then the extra types.
    /// </summary>
    static Canvas NewCanvas(params System.Type[] types) =>
        new GameObject("Canvas", types.Prepend(typeof(Canvas)).Prepend(typeof(RectTransform)).ToArray()).GetComponent<Canvas>();

    static Canvas Scene()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        // This is Unity's raycaster, named in full because the GraphicRaycaster alias above points
        // at the project's own one. Together with the event system, it lets pointer input reach
        // the canvas's images.
        return NewCanvas(typeof(UnityEngine.UI.GraphicRaycaster));
    }

    /// <summary>
    /// One call is one frame, so a click takes two calls: one with down set and one with up set.
    /// </summary>
    static void Mouse(Vector2 position, bool down = false, bool up = false)
    {
        StandIn.SetMouse(position, down, up);
        StandIn.Frame();
    }

    static GameObject El(string name, Component parent, float x, float y, float w, float h, params System.Type[] types)
    {
        var element = new GameObject(name, typeof(RectTransform));
        var rect = (RectTransform)element.transform;
        // Passing false keeps the local values rather than the world position, so the offset and
        // size set next are relative to the parent.
        rect.SetParent(parent.transform, false);
        rect.anchoredPosition = new(x, y);
        rect.sizeDelta = new(w, h);
        foreach (var type in types) element.AddComponent(type);
        return element;
    }

    [Fact]
    public void AddSceneToBuildAddsThePathOnce()
    {
        // Loading twice with the same path must still leave a single build entry, and that entry
        // is enabled.
        for (int i = 0; i < 2; i++) StandIn.Load<AddSceneToBuild>(new GameObject("Build"), ("scene", "Assets/Game.unity"));
        var scene = Assert.Single(EditorBuildSettings.scenes);
        Assert.Equal(("Assets/Game.unity", true), (scene.path, scene.enabled));
    }

    [Fact]
    public void AntiButtonRaisesOnlyForPressesOutside()
    {
        var popup = El("Popup", Scene(), 0, 0, 200, 200, typeof(Image));
        // The 200 by 200 popup covers screen x and y from 860 to 1060 and from 440 to 640. The
        // child's centre is 150 to the right, so it spans x 1060 to 1160 and reaches out of the
        // popup.
        El("Child", popup.transform, 150, 0, 100, 100, typeof(Image));
        var anti = popup.AddComponent<AntiButton>();
        var events = "";
        anti.onPressedDown += () => events += "down ";
        anti.onPressedUp += () => events += "up";
        // Clicks land on the popup's centre, on the child's centre at x 1110, and on a point
        // outside both. Only the last press raises events, so the child's area counts as part of
        // the popup.
        foreach (var p in new[] { new Vector2(960, 540), new Vector2(1110, 540), new Vector2(100, 100) })
        {
            Mouse(p, down: true);
            Mouse(p, up: true);
        }
        Assert.Equal("down up", events);
    }

    [Theory]
    [InlineData(null, "(0.00, 0.50, 0.50, 0.50)", true)]
    [InlineData("canvas", "(0.00, 0.00, 1.00, 1.00)", false)]
    public void CameraViewportFitterFitsOrDisables(string missing, string rect, bool enabled)
    {
        var canvas = NewCanvas();
        var view = El("View", canvas, 480, 0, 960, 540);
        var camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        // Each case leaves out the named field; a null name removes nothing.
        var fields = new (string, object)[] { ("rectTransform", view.transform), ("canvas", canvas), ("targetCamera", camera) };
        var fitter = StandIn.Load<CameraViewportFitter>(camera.gameObject, fields.Where(f => f.Item1 != missing).ToArray());
        StandIn.Frame();
        ((RectTransform)view.transform).anchoredPosition = new(-480, 270);
        StandIn.Frame();
        Assert.Equal((rect, enabled), (camera.rect.ToString(), fitter.enabled));
    }

    [Fact]
    public void GradientImageFeedsOwnMaterial()
    {
        var canvas = NewCanvas();
        var image = StandIn.Load<GradientImage>(El("A", canvas, 300, 200, 200, 100), ("primaryTint", new Color(1, 0, 0)), ("secondaryTint", new Color(0, 0, 1)));
        var other = StandIn.Load<GradientImage>(El("B", canvas, 0, 0, 100, 100));
        StandIn.Frame();
        var material = image.canvasRenderer.GetMaterial();
        // Each image is expected to hold its own material, so values set for one don't reach the
        // other.
        Assert.NotSame(material, other.canvasRenderer.GetMaterial());
        // The vector is the lower-left corner relative to the canvas centre, then the size: (300 −
        // 100, 200 − 50, 200, 100).
        Assert.Equal("(200.00, 150.00, 200.00, 100.00)", material.GetVector("_Rectangle").ToString());
        Assert.Equal("RGBA(1.00, 0.00, 0.00, 1.00)", material.GetColor("_Color").ToString());
        Assert.Equal("RGBA(0.00, 0.00, 1.00, 1.00)", material.GetColor("_SecondaryColor").ToString());
    }

    [Fact]
    public void GraphicRaycasterRegistersFiltersAndLeaves()
    {
        var canvas = NewCanvas(typeof(UiPanel));
        var panel = canvas.GetComponent<UiPanel>();
        // The project's raycaster is loaded with the panel it registers in. Both 100 by 100 images
        // cover the screen centre, with B 20 to the right of A.
        var raycaster = StandIn.Load<GraphicRaycaster>(canvas.gameObject, ("uiPanel", panel));
        El("A", canvas, 0, 0, 100, 100, typeof(Image));
        El("B", canvas, 20, 0, 100, 100, typeof(Image));
        string Hits(Vector2 position)
        {
            var hits = new List<RaycastResult>();
            raycaster.Raycast(position, null, hits);
            return string.Join(",", hits.Select(hit => hit.gameObject.name));
        }
        Assert.Same(raycaster, Assert.Single(panel.Raycasters));
        // B is the later sibling, so it is drawn over A and comes first. The point (100, 100) lies
        // outside both images.
        Assert.Equal("B,A", Hits(new Vector2(960, 540)));
        Assert.Equal("", Hits(new Vector2(100, 100)));
        // The filter receives the ordered hits and its result replaces them; here it turns the
        // order round.
        GraphicRaycaster.filterRaycastArrayDelegate = hits => hits.Reverse();
        Assert.Equal("A,B", Hits(new Vector2(960, 540)));
        // Destroying the raycaster is expected to take it out of the panel's list.
        UnityEngine.Object.Destroy(raycaster);
        Assert.Empty(panel.Raycasters);
    }

    [Fact]
    public void GreyscaleImageMaterial()
    {
        var image = El("Grey", NewCanvas(), 0, 0, 100, 100).AddComponent<GreyscaleImage>();
        StandIn.Frame();
        Assert.Equal("material_ui_defaultgreyscale", image.canvasRenderer.GetMaterial().name);
    }

    /// Width factor 2, height 1; dpi 1000, 350.29, 100: 1.93, 5.5, 19.3 in.
    [Theory]
    [InlineData(MatchMode.MatchWidthOrHeight, 0f, 1000f, true, 1.6)]
    [InlineData(MatchMode.MatchWidthOrHeight, 0.5f, 350.29f, true, 1.414)]
    [InlineData(MatchMode.Expand, 0f, 100f, true, 1.4)]
    [InlineData(MatchMode.Shrink, 0f, 100f, true, 2.8)]
    [InlineData(MatchMode.Shrink, 0f, 100f, false, 2)]
    public void NeonCanvasScalerScales(MatchMode mode, float match, float dpi, bool adjust, double scale)
    {
        // The expected scale is a base factor from the match mode times a multiplier for the
        // diagonal in inches. Match 0 gives 2, match 0.5 gives √2, Expand takes the smaller factor
        // 1 and Shrink the larger factor 2. The multiplier is 0.8 at 1.93 in, 1 at 5.5 in and 1.4
        // at 19.3 in, so 2 × 0.8 = 1.6 and 2 × 1.4 = 2.8. With the adjustment off, Shrink stays at
        // 2.
        StandIn.SetScreen(1440, 1280, dpi);
        var scaler = StandIn.Load<TestScaler>(new GameObject("Canvas"), ("m_ScreenMatchMode", mode), ("m_MatchWidthOrHeight", match), ("adjustScaleFromPhysicalScreenSize", adjust));
        Assert.Equal(scale, scaler.GetComponent<Canvas>().scaleFactor, 3);
    }

    [Fact]
    public void FollowerMovesTowardTarget()
    {
        var canvas = NewCanvas();
        var follower = El("Follower", canvas, 0, -200, 100, 100);
        var target = El("Target", canvas, 0, 300, 200, 100);
        StandIn.Load<RectTransformFollower>(follower, ("canvas", canvas), ("rectTransform", follower.transform), ("followTransform", target.transform));
        StandIn.Frame(0.5f); // 1 - 0.01^0.5 = 0.9 of the way
        // The follower starts centred at (960, 340) at 100 by 100, and the target sits at (960,
        // 840) at 200 by 100. Going 0.9 of the way puts the centre at y 790 and the width at 190,
        // so the corner is (960 − 95, 790 − 50) = (865, 740).
        Assert.Equal("(865.00, 740.00, 190.00, 100.00)", ((RectTransform)follower.transform).GetScreenRectangle(canvas).ToString());
    }

    [Theory]
    [InlineData(SkewMode.Horizontal, Side.Center, "-150,-50 -50,50 150,50 50,-50")]
    [InlineData(SkewMode.Vertical, Side.Center, "-100,-75 -100,25 100,75 100,-25")]
    [InlineData(SkewMode.Horizontal, Side.SideOne, "0,-50 -100,50 100,50 200,-50")]
    public void SkewImageShears(SkewMode mode, Side side, string vertices)
    {
        // The 200 by 100 quad's corners run clockwise from lower left: (−100, −50), (−100, 50),
        // (100, 50), (100, −50). Horizontal cases expect the top edge shifted 100 right of the
        // bottom edge, and the vertical case expects the right edge raised 50 over the left.
        // Center splits the shift evenly about the middle, while SideOne leaves the top edge in
        // place and moves the bottom edge by the whole 100.
        var image = StandIn.Load<SkewImage>(El("Skew", NewCanvas(), 0, 0, 200, 100), ("skewAngle", 22.5f), ("skewingMode", mode), ("uniformSide", side));
        StandIn.Frame();
        Assert.Equal(vertices, string.Join(" ", image.canvasRenderer.GetMesh().vertices.Select(v => $"{v.x},{v.y}")));
    }

    [Theory]
    [InlineData("L", "L", false, "L/Button")]
    [InlineData("L", "R", false, "R/Button")]
    [InlineData("L", "Other", false, "")]
    [InlineData("Hidden", "Hidden", false, "")]
    [InlineData("L", "R", true, "R/Button")]
    public void InputModuleRaisesValidTaps(string down, string up, bool touch, string tap)
    {
        var canvas = Scene();
        // The button spans x 760 to 1160 around y 840. Its halves L and R are centred at x 860 and
        // 1060, which are the points used below.
        var button = El("Button", canvas, 0, 300, 400, 100, typeof(Image), typeof(Button));
        El("L", button.transform, -100, 0, 200, 100, typeof(Image));
        El("R", button.transform, 100, 0, 200, 100, typeof(Image));
        El("Other", canvas, 0, 0, 100, 100, typeof(Image));
        // The InvisibleUI tag is expected to stop this image from producing a tap, even when it is
        // pressed and released on.
        El("Hidden", canvas, 0, -300, 100, 100, typeof(Image)).tag = "InvisibleUI";
        var taps = "";
        EventSystem.current.gameObject.AddComponent<StandaloneInputModuleExtended>().validTapOnUiObjectEvent +=
            info => taps += info.touchedObject.name + "/" + info.relatedPressableObject?.name;
        var at = new Dictionary<string, Vector2> { ["L"] = new(860, 840), ["R"] = new(1060, 840), ["Other"] = new(960, 540), ["Hidden"] = new(960, 240) };
        // A release over the other half of the same button still counts and is reported on the
        // object under the release. Ending on an object outside the button, or on the tagged one,
        // gives no tap. Touch cases send a Began touch and then an Ended touch, one per frame.
        if (touch)
        {
            StandIn.SetTouches(new Touch { position = at[down], phase = TouchPhase.Began });
            StandIn.Frame();
            StandIn.SetTouches(new Touch { position = at[up], phase = TouchPhase.Ended });
            StandIn.Frame();
        }
        else
        {
            Mouse(at[down]);
            Mouse(at[down], down: true);
            Mouse(at[up]);
            Mouse(at[up], up: true);
        }
        Assert.Equal(tap, taps);
    }

    [Theory]
    [InlineData(200, 60, "Large", 26, 48)]
    [InlineData(0, 0, "Large", 24, 24)] // no layout size yet: only the font, for size 24
    public void TextElementBestFit(int width, int height, string font, int size, int layoutHeight)
    {
        var group = ScriptableObject.CreateInstance<FontGroup>();
        group.fonts.AddRange(new[] { new Font("Small") { fontSize = 12 }, new Font("Large") { fontSize = 32 }, new Font("Huge") { fontSize = 64 } });
        // The text starts on Small at size 24. Both cases expect a switch to Large: at size 26 in
        // the 200 by 60 box, and at 24 when the box has no size.
        var text = StandIn.Load<TextElement>(El("Text", NewCanvas(), 0, 0, width, height), ("m_Font", group.fonts[0]),
            ("m_FontSize", 24), ("m_Text", "Best fit text for a small box"), ("bestFitFontGroup", group));
        Assert.Equal((font, size), (text.font.name, text.fontSize));
        Assert.Equal((348f, (float)layoutHeight), (text.preferredWidth, text.preferredHeight));
    }

    [Fact]
    public void CrossPromoFollowsAndHides()
    {
        var canvas = NewCanvas();
        // The prefab is a canvas holding the panel. The component is expected to instantiate it,
        // so the panel's parent is a new object and not the prefab.
        var prefab = new GameObject("Promo", typeof(RectTransform), typeof(Canvas));
        El("Panel", prefab.transform, 0, 0, 300, 100);
        var spot = El("Spot", canvas, 0, 400, 300, 100);
        var promo = StandIn.Load<DalmevanCrossPromo>(spot, ("canvas", canvas), ("rectTransform", spot.transform), ("canvasCrossPromoPrefab", prefab.GetComponent<Canvas>()));
        StandIn.Frame();
        ((RectTransform)spot.transform).anchoredPosition = new(-200, 100);
        StandIn.Frame();
        // The panel is read from the component's private field by reflection.
        var panel = (RectTransform)promo.GetType().GetField("dalmevanCrossPromo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(promo);
        Assert.NotSame(prefab, panel.parent.gameObject);
        // After the spot moves to (−200, 100), its centre is (760, 640), and the panel's pivot is
        // expected to follow it there.
        Assert.Equal("(760.00, 640.00)", panel.GetScreenPosition(panel.GetComponentInParent<Canvas>(), panel.pivot).ToString());
        promo.Show(false);
        Assert.False(panel.gameObject.activeInHierarchy);
    }
}
