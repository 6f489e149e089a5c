// A stand-in for the Unity engine: what the engine does around scripts. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Loads components as a scene does, runs frames, reports the device's screen and input, keeps
    /// the urls opened, and clears everything between runs.
    /// </summary>
    public static class StandIn
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Graphic> dirtyGraphics = new List<Graphic>();
        internal static readonly List<BaseRaycaster> raycasters = new List<BaseRaycaster>();

        /// <summary>
        /// The urls given to Application.OpenURL, in order.
        /// </summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// Adds the component as a scene load does: sets its serialised fields, then calls
        /// OnValidate, Awake and OnEnable (the last only when active and enabled).
        /// </summary>
        public static T Load<T>(GameObject gameObject, params (string field, object value)[] serialised) where T : Component
        {
            T component = Deserialise((T)gameObject.Add(typeof(T)), serialised);
            Send(component, "OnValidate");
            (component as Behaviour)?.Refresh();
            return component;
        }

        /// <summary>
        /// Sets serialised fields of any object, searched up its type's bases.
        /// </summary>
        public static T Deserialise<T>(T target, params (string field, object value)[] serialised)
        {
            foreach ((string field, object value) in serialised)
            {
                Type type = target.GetType();
                while (type.GetField(field, Members) == null) type = type.BaseType ?? throw new MissingFieldException(target.GetType().Name, field);
                type.GetField(field, Members).SetValue(target, value);
            }
            return target;
        }

        /// <summary>
        /// One frame: Start once on behaviours new since the last frame, Update on the active and
        /// enabled ones, a rebuild of the dirty graphics, then the one-frame input is cleared.
        /// </summary>
        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.deltaTime = deltaTime;
            Behaviour[] current = behaviours.ToArray();
            foreach (Behaviour behaviour in current)
            {
                if (behaviour.started || !behaviour.live) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (Behaviour behaviour in current)
                if (behaviour.live) Send(behaviour, "Update");
            foreach (Graphic graphic in dirtyGraphics.ToArray())
            {
                dirtyGraphics.Remove(graphic);
                if (graphic.isActiveAndEnabled) graphic.Rebuild(CanvasUpdate.PreRender);
            }
            SetMouse(Input.mouse);
            SetTouches();
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.SetResolution(width, height, true);
            Screen.dpi = dpi;
        }

        public static void SetMouse(Vector2 position, bool down = false, bool up = false)
        {
            Input.mouse = position;
            Input.mouseDown = down;
            Input.mouseUp = up;
        }

        public static void SetTouches(params Touch[] touches) => Input.touchList = touches;

        /// <summary>
        /// Destroys every object and resets every static of the stand-in.
        /// </summary>
        public static void Clear()
        {
            try
            {
                foreach (GameObject gameObject in gameObjects.ToArray()) Object.Destroy(gameObject);
                foreach (ScriptableObject asset in assets.ToArray()) Object.Destroy(asset);
            }
            finally
            {
                gameObjects.Clear();
                assets.Clear();
                behaviours.Clear();
                dirtyGraphics.Clear();
                raycasters.Clear();
                OpenedUrls.Clear();
                SetScreen(1920, 1080, 96);
                SetMouse(Vector2.zero);
                SetTouches();
                Time.deltaTime = 0;
                EventSystem.current = null;
                EditorBuildSettings.scenes = new EditorBuildSettingsScene[0];
            }
        }

        /// <summary>
        /// Calls a message found by name on the runtime type or its bases, whatever its access.
        /// </summary>
        internal static void Send(object target, string message)
        {
            for (Type type = target.GetType(); type != typeof(Object); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, Members, null, Type.EmptyTypes, null);
                if (method == null) continue;
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }

        /// <summary>
        /// A new instance with its field initialisers, whose null serialised fields of a
        /// [Serializable] class type get new instances, as the engine's serialiser does.
        /// </summary>
        internal static object Create(Type type)
        {
            object target = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in SerialisedFields(type))
                if (field.GetValue(target) == null && IsSerialisableClass(field.FieldType)) field.SetValue(target, Create(field.FieldType));
            return target;
        }

        internal static Object Clone(Object original)
        {
            switch (original)
            {
                case Material material:
                    return new Material(material) { name = material.name + "(Clone)" };
                case ScriptableObject asset:
                    var copy = (ScriptableObject)Create(asset.GetType());
                    CopyFields(asset, copy, new Dictionary<object, object>());
                    copy.name = asset.name + "(Clone)";
                    return ScriptableObject.Wake(copy);
                case Component component:
                    var map = new Dictionary<object, object>();
                    GameObject root = CloneTree(component.gameObject, null, map);
                    root.name += "(Clone)";
                    foreach (KeyValuePair<object, object> pair in map)
                        if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                    foreach (Behaviour behaviour in root.GetComponentsInChildren<Behaviour>()) behaviour.Refresh();
                    return (Object)map[component];
                default:
                    throw new NotSupportedException("The stand-in does not clone a " + original.GetType().Name);
            }
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, active = original.active };
            clone.transform.SetParent(parent, false);
            map[original.transform] = clone.transform;
            foreach (Component component in original.components)
                if (!(component is Transform)) map[component] = clone.GetComponent(component.GetType()) is Component required && !map.ContainsValue(required) ? required : clone.Add(component.GetType());
            foreach (Transform child in original.transform.children) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        private static IEnumerable<FieldInfo> SerialisedFields(Type type)
        {
            for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Members))
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        yield return field;
        }

        private static bool IsSerialisableClass(Type type) =>
            type.IsClass && !type.IsAbstract && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in SerialisedFields(from.GetType()))
                if (TryCopy(field.GetValue(from), field.FieldType, map, out object copy)) field.SetValue(to, copy);
        }

        /// <summary>
        /// Values and strings as they are, an object reference kept (or pointed at its clone within a
        /// cloned tree), a [Serializable] class, list or array copied; anything else is not serialised.
        /// </summary>
        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value is Object reference)
                copy = map.TryGetValue(reference, out object clone) ? clone : reference;
            else if (type.IsArray)
            {
                var items = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), items?.Length ?? 0);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(items.GetValue(i), type.GetElementType(), map, out object item)) array.SetValue(item, i);
                copy = array;
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value ?? list)
                    list.Add(TryCopy(item, type.GetGenericArguments()[0], map, out object itemCopy) ? itemCopy : null);
                copy = list;
            }
            else if (IsSerialisableClass(type) && value != null)
            {
                copy = Create(value.GetType());
                CopyFields(value, copy, map);
            }
            else
                return value == null || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
            return true;
        }
    }
}
