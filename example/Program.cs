// The start: does the engine's part through the stand-in (StandIn). It builds one scene of the
// project's components, runs frames, taps with the mouse, and prints what each component computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DallaVo.Helper;
using DallaVo.Io.Path;
using DallaVo.Ui;
using DallaVo.Utilities.Adverts;
using Template.DalmevanHelper;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GraphicRaycaster = DallaVo.Ui.GraphicRaycaster;

/// <summary>
/// The game's own scaler: 1 at 5.5 inches, 0.8 at 4 and 1.4 at 10, against a 720 x 1280 layout.
/// </summary>
class GameCanvasScaler : NeonCanvasScaler
{
    public override ScaleValues DefaultScaleValues => new ScaleValues(4, 0.8f, 10, 1.4f, 5.5f);
    /// <summary>
    /// Both axes are two thirds of the 1080 x 1920 screen that Main sets, so the layout's aspect
    /// matches the screen's.
    /// </summary>
    public override Vector2 DefaultReferenceResolution => new Vector2(720, 1280);
}

static class Program
{
    /// <summary>
    /// Makes a child of parent with a RectTransform. SetParent with false keeps the local values
    /// instead of the world ones, so the x and y written next are offsets in the parent's space;
    /// with both anchors at one point, sizeDelta equals the width and height.
    /// </summary>
    static GameObject Element(string name, Transform parent, float x, float y, float width, float height)
    {
        var element = new GameObject(name, typeof(RectTransform));
        var rectTransform = (RectTransform)element.transform;
        rectTransform.SetParent(parent, false);
        rectTransform.anchoredPosition = new Vector2(x, y);
        rectTransform.sizeDelta = new Vector2(width, height);
        return element;
    }

    static void Main()
    {
        StandIn.SetScreen(1080, 1920, 400);
        // Collects the text of every input and button callback in the order they fire; the prints
        // read the first three entries and the last one.
        var events = new List<string>();

        var canvasObject = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GameCanvasScaler), typeof(UiPanel));
        var canvas = canvasObject.GetComponent<Canvas>();
        // GraphicRaycaster here is the DallaVo.Ui one, by the alias at the top; it gets the
        // canvas's UiPanel, which keeps its raycasters in a list through OnRaycasterAdded and
        // OnRaycasterRemoved.
        StandIn.Load<GraphicRaycaster>(canvasObject, ("uiPanel", canvasObject.GetComponent<UiPanel>()));
        var eventSystemObject = new GameObject("EventSystem", typeof(EventSystem));
        eventSystemObject.AddComponent<StandaloneInputModuleExtended>().validTapOnUiObjectEvent += tap => events.Add("tap on " + tap.relatedPressableObject.name);

        var button = Element("Button", canvas.transform, 0, 600, 400, 120);
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        var popup = Element("Popup", canvas.transform, 0, -600, 600, 300);
        popup.AddComponent<Image>();
        var antiButton = popup.AddComponent<AntiButton>();
        antiButton.onPressedDown += () => events.Add("pressed down outside the popup");
        antiButton.onPressedUp += () => events.Add("pressed up outside the popup");
        var skew = StandIn.Load<SkewImage>(Element("Skew", canvas.transform, -300, 200, 200, 100), ("skewAngle", 22.5f));
        var gradient = StandIn.Load<GradientImage>(Element("Gradient", canvas.transform, 300, 200, 200, 100), ("secondaryTint", new Color(0, 0, 1)));
        var greyscale = Element("Greyscale", canvas.transform, -300, 0, 200, 100).AddComponent<GreyscaleImage>();

        var fonts = ScriptableObject.CreateInstance<FontGroup>();
        // Listed smallest first, as GetBestFontForSize expects: it returns the first font at least
        // the size asked, so 10 gives Small, 24 gives Large, and 40, beyond both, falls back to
        // Large as the last one.
        fonts.fonts.AddRange(new[] { new Font("Small") { fontSize = 12 }, new Font("Large") { fontSize = 32 } });
        var text = StandIn.Load<TextElement>(Element("Text", canvas.transform, 300, 0, 200, 60),
            ("m_Font", fonts.fonts[0]), ("m_FontSize", 24), ("m_Text", "Best fit text for a small box"), ("bestFitFontGroup", fonts));

        var follower = Element("Follower", canvas.transform, 0, -200, 100, 100);
        StandIn.Load<RectTransformFollower>(follower, ("canvas", canvas), ("rectTransform", follower.transform), ("followTransform", button.transform));
        var viewport = Element("Viewport", canvas.transform, 0, 0, 540, 960);
        var camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        StandIn.Load<CameraViewportFitter>(camera.gameObject, ("rectTransform", viewport.transform), ("canvas", canvas), ("targetCamera", camera));

        var promoPrefab = new GameObject("PromoCanvas", typeof(RectTransform), typeof(Canvas));
        Element("PromoPanel", promoPrefab.transform, 0, 0, 300, 100);
        var placeholder = Element("PromoPlaceholder", canvas.transform, 0, 400, 300, 100);
        var promo = StandIn.Load<DalmevanCrossPromo>(placeholder, ("canvas", canvas), ("rectTransform", placeholder.transform), ("canvasCrossPromoPrefab", promoPrefab.GetComponent<Canvas>()));
        StandIn.Load<AddSceneToBuild>(new GameObject("Build"), ("scene", "Assets/Scenes/Game.unity"));

        // Storage and manager share one GameObject; the storage is made first because the
        // manager's list must hold it, and UiManager.Awake initialises each storage in that list
        // in order.
        var storageObject = new GameObject("Interface");
        var storage = StandIn.Load<UiDataStorage>(storageObject, ("asset", ScriptableObject.CreateInstance<UiDataStorageAsset>()));
        var manager = StandIn.Load<UiManager>(storageObject, ("dataStorages", new List<UiDataStorage> { storage }));
        var texts = new Dictionary<string, string> { { "privacy.link", "Read the {title} at {url}" }, { "privacy.title", "privacy policy" } };
        // A plain dictionary lookup, so a key missing from texts throws KeyNotFoundException
        // instead of showing the key.
        manager.LocalisationConverter = key => texts[key];

        var urlButton = StandIn.Deserialise(ScriptableObject.CreateInstance<UiDataStorageNodeUrlButton>(), ("url", "https://example.com/privacy"), ("openUrl", true));
        // These localisation nodes belong to no asset yet; ReferenceMap.Remap copies any node
        // whose asset differs from the map's, once per original, so a copied button cannot point
        // outside its asset.
        urlButton.displayText = StandIn.Deserialise(ScriptableObject.CreateInstance<UiDataStorageNodeLocalisationValue>(), ("key", "privacy.link"));
        urlButton.titleText = StandIn.Deserialise(ScriptableObject.CreateInstance<UiDataStorageNodeLocalisationValue>(), ("key", "privacy.title"));
        // Starts null and is passed by ref, so the map that OnAddNode makes for the storage's
        // asset when given null can be kept for the later calls, which then share its record of
        // copies.
        UiDataStorageNode.ReferenceMap referenceMap = null;
        var privacyButton = storage.UiAsset.AddNode(ref referenceMap, urlButton);
        var followed = storage.UiAsset.AddNode(ref referenceMap, ScriptableObject.CreateInstance<UiDataStorageNodeTransform>(), "badge");
        var followingNode = storage.UiAsset.AddNode(ref referenceMap, ScriptableObject.CreateInstance<UiDataStorageNodeTransform>(), "tooltip");
        followingNode.FollowOtherElement(followed, UiDataStorageNodeTransform.FollowMode.Position, new Vector3(0, 50, 0));

        for (int frame = 0; frame < 30; frame++) StandIn.Frame();
        // The middle of the 1080 pixel wide screen, 1560 up from the bottom, which is 600 above
        // the centre of the 1920 high screen.
        var tap = new Vector2(540, 1560);
        // Pointer arrival, press and release each get a frame of their own, so they are seen in
        // that order rather than together.
        StandIn.SetMouse(tap);
        StandIn.Frame();
        StandIn.SetMouse(tap, down: true);
        StandIn.Frame();
        StandIn.SetMouse(tap, up: true);
        StandIn.Frame();
        // Subscribed after the frames and fired by hand, so this is the last entry in events,
        // which the url button print reads with events.Last().
        privacyButton.pressedAction += () => events.Add("url button pressed");
        privacyButton.OnPressed(null);
        followed.RegisterInstance("badge", true, new Vector3(100, 200, 0), new Rect(50, 150, 100, 100), 0);

        // Reads the private field by name; if the name does not match, GetField gives null and
        // GetValue throws NullReferenceException.
        var promoPanel = (RectTransform)typeof(DalmevanCrossPromo).GetField("dalmevanCrossPromo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(promo);
        Console.WriteLine($"NeonCanvasScaler: scale factor {canvas.scaleFactor:F3} for {DeviceHelper.PhysicalScreenSize:F2} in");
        Console.WriteLine($"StandaloneInputModuleExtended and AntiButton: {string.Join("; ", events.Take(3))}");
        Console.WriteLine($"SkewImage: vertices {string.Join(" ", skew.canvasRenderer.GetMesh().vertices.Select(v => (Vector2)v))}");
        var gradientMaterial = gradient.canvasRenderer.GetMaterial();
        // With the Material shown here, a property never set reads back as zero, so a missing
        // _Rectangle or colour prints as zeros rather than failing.
        Console.WriteLine($"GradientImage: {gradientMaterial.name} _Rectangle {gradientMaterial.GetVector("_Rectangle")} _Color {gradientMaterial.GetColor("_Color")} _SecondaryColor {gradientMaterial.GetColor("_SecondaryColor")}");
        Console.WriteLine($"GreyscaleImage: material {greyscale.canvasRenderer.GetMaterial().name}");
        Console.WriteLine($"TextElement: font {text.font.name} at size {text.fontSize}, layout {text.preferredWidth} x {text.preferredHeight}");
        Console.WriteLine($"RectTransformFollower: {((RectTransform)follower.transform).GetScreenRectangle(canvas)} following the button at {((RectTransform)button.transform).GetScreenRectangle(canvas)}");
        Console.WriteLine($"CameraViewportFitter: camera rect {camera.rect}");
        // GetScreenPosition is the screen rectangle's min plus pivot times size: a rectangle from
        // (100, 200) of size (300, 100) at pivot (0.5, 0.5) gives (250, 250). The panel is read
        // through its own canvas, not the scene's.
        Console.WriteLine($"DalmevanCrossPromo: panel at {promoPanel.GetScreenPosition(promoPanel.GetComponentInParent<Canvas>(), promoPanel.pivot)}, placeholder at {((RectTransform)placeholder.transform).GetScreenPosition(canvas, new Vector2(0.5f, 0.5f))}");
        Console.WriteLine($"AddSceneToBuild: scenes {string.Join(", ", EditorBuildSettings.scenes.Select(scene => scene.path))}");
        Console.WriteLine($"UiDataStorageNodeUrlButton: \"{privacyButton.FormattedText}\", {events.Last()}, opened {string.Join(", ", StandIn.OpenedUrls)}");
        Console.WriteLine($"UiDataStorageNodeTransform: follower at {followingNode.screenPosition.Value}");
        Console.WriteLine($"DeviceHelper.Data: {string.Join(", ", DeviceHelper.Data.Select(pair => pair.Key + "=" + pair.Value))}");
        // SystemPath.Split breaks this at both separators into an empty first part from the
        // leading slash, then tmp, a b and c+d.txt.
        Console.WriteLine($"FilenameHelper.GetFileUrl: {FilenameHelper.GetFileUrl(new SystemPath("/tmp/a b/c+d.txt"))}");
        string advert = "none";
        // Every callback writes advert, so after the reward and complete calls it holds only what
        // the last callback to run wrote.
        var display = new PlatformDisplayAction(() => advert = "watched", () => advert = "cancelled", error => advert = error, (name, amount) => advert = $"{amount} {name}", true);
        display.CallRewardGiven("coins", 100);
        display.CallComplete();
        Console.WriteLine($"PlatformDisplayAction: rewarded advert {advert}");
    }
}
