// A stand-in for the Unity engine: the device, the platform, cameras, canvases and attributes.
using System;
using System.IO;
using System.Net;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi { get; internal set; } = 96;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applies at once and ignores fullscreen, whereas Unity makes the switch only when the
            // current frame has finished.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;

        /// <summary>
        /// As on a machine without a battery.
        /// </summary>
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static float batteryLevel => -1;
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool mouseDown, mouseUp;
        internal static Touch[] touchList = new Touch[0];

        /// <summary>
        /// The first touch also works the mouse, as the engine simulates the mouse with touches.
        /// </summary>
        public static Vector3 mousePosition => touchList.Length > 0 ? touchList[0].position : mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && (mouseDown || FirstTouchIs(TouchPhase.Began));
        public static bool GetMouseButtonUp(int button) => button == 0 && (mouseUp || FirstTouchIs(TouchPhase.Ended) || FirstTouchIs(TouchPhase.Canceled));
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();

        private static bool FirstTouchIs(TouchPhase phase) => touchList.Length > 0 && touchList[0].phase == phase;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Records the url in StandIn.OpenedUrls instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => StandIn.OpenedUrls.Add(url);
    }

    public class WWW
    {
        /// <summary>
        /// Form encoding: spaces become '+'.
        /// </summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public static class Resources
    {
        /// <summary>
        /// A material named so when Resources/&lt;name&gt;.mat lies beside the running assembly, else
        /// null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat");
            return typeof(T) == typeof(Material) && File.Exists(file) ? (T)(Object)new Material(path) : null;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1;
        public float referencePixelsPerUnit { get; set; } = 100;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }

    /// <summary>
    /// World units are screen pixels, so every camera maps a world point to the same screen point.
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 localPoint) && rect.rect.Contains(localPoint);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Takes only one type, whereas Unity's attribute also has constructors for two or three
    /// required types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredType) { this.requiredType = requiredType; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEditor
{
    public static class EditorBuildSettings
    {
        public static EditorBuildSettingsScene[] scenes { get; set; } = new EditorBuildSettingsScene[0];
    }

    public class EditorBuildSettingsScene
    {
        public string path;
        public bool enabled;

        public EditorBuildSettingsScene(string path, bool enabled) { this.path = path; this.enabled = enabled; }
    }
}
