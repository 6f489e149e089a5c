// A stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A component clones its whole game object tree, a scriptable object gets a new instance of
        /// its type, a material a copy of its properties.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)StandIn.Clone(original);

        /// <summary>
        /// Destroys at once: OnDisable then OnDestroy on what it takes with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) obj.Destroy();
        }

        internal virtual void Destroy() => destroyed = true;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Plain reference equality, so a destroyed object does not equal null here, unlike Unity,
        /// where Equals follows the same destroyed-counts-as-null rule as ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Returns just the name, whereas Unity's ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Wake((ScriptableObject)StandIn.Create(typeof(T)));

        internal static ScriptableObject Wake(ScriptableObject asset)
        {
            StandIn.assets.Add(asset);
            StandIn.Send(asset, "Awake");
            StandIn.Send(asset, "OnEnable");
            return asset;
        }

        internal override void Destroy()
        {
            StandIn.Send(this, "OnDisable");
            StandIn.Send(this, "OnDestroy");
            StandIn.assets.Remove(this);
            base.Destroy();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        /// <summary>
        /// A RectTransform among the components replaces the Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            StandIn.gameObjects.Add(this);
            Add(typeof(Transform));
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            foreach (Behaviour behaviour in GetComponentsInChildren<Behaviour>()) behaviour.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Add(type);
            (component as Behaviour)?.Refresh();
            return component;
        }

        /// <summary>
        /// Adds the component and those it requires, without calling its messages.
        /// </summary>
        internal Component Add(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.requiredType) == null) AddComponent(require.requiredType);

            Component component = (Component)StandIn.Create(type);
            component.gameObject = this;
            if (component is Transform replacement)
            {
                if (transform is Transform old)
                {
                    components.Remove(old);
                    replacement.Adopt(old);
                }
                transform = replacement;
                components.Insert(0, component);
                return component;
            }
            components.Add(component);
            if (component is Behaviour behaviour) StandIn.behaviours.Add(behaviour);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive objects as well; Unity's default overload skips components on inactive
        /// game objects.
        /// </summary>
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (Transform current = transform; current != null; current = current.parent)
                found.AddRange(current.gameObject.components.OfType<T>());
            return found.ToArray();
        }

        /// <summary>
        /// Includes components on inactive children, unlike Unity's default overload, which returns
        /// inactive ones only when includeInactive is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        internal override void Destroy()
        {
            Component[] all = GetComponentsInChildren<Component>();
            foreach (Behaviour behaviour in all.OfType<Behaviour>()) behaviour.Disable();
            foreach (Behaviour behaviour in all.OfType<Behaviour>().Where(b => b.awake)) StandIn.Send(behaviour, "OnDestroy");
            transform.parent?.children.Remove(transform);
            foreach (Component component in all)
            {
                component.Forget();
                component.gameObject.destroyed = true;
                StandIn.gameObjects.Remove(component.gameObject);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal override void Destroy()
        {
            if (this is Behaviour behaviour)
            {
                behaviour.Disable();
                if (behaviour.awake) StandIn.Send(this, "OnDestroy");
            }
            gameObject.components.Remove(this);
            Forget();
        }

        internal void Forget()
        {
            destroyed = true;
            if (this is Behaviour behaviour) StandIn.behaviours.Remove(behaviour);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        internal bool awake, started, live;

        /// <summary>
        /// Turning it on or off calls OnEnable or OnDisable while its object is active.
        /// </summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => live;

        /// <summary>
        /// Brings the messages in line with the object's state: Awake once when first active, then
        /// OnEnable or OnDisable when being active and enabled changes.
        /// </summary>
        internal void Refresh()
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Disable();
                return;
            }
            if (!awake)
            {
                awake = true;
                StandIn.Send(this, "Awake");
            }
            if (live != m_Enabled && !destroyed)
            {
                live = m_Enabled;
                StandIn.Send(this, live ? "OnEnable" : "OnDisable");
            }
        }

        internal void Disable()
        {
            if (!live) return;
            live = false;
            StandIn.Send(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public virtual Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        /// <summary>
        /// Adds local positions up the parent chain; Unity also applies each parent's rotation and
        /// scale, which this stub lacks.
        /// </summary>
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// Local values are kept either way: the stand-in has no rotation or scale to preserve.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            foreach (UIBehaviour behaviour in GetComponentsInChildren<UIBehaviour>())
            {
                StandIn.Send(behaviour, "OnTransformParentChanged");
                StandIn.Send(behaviour, "OnCanvasHierarchyChanged");
            }
            foreach (Behaviour behaviour in GetComponentsInChildren<Behaviour>()) behaviour.Refresh();
        }

        internal void Adopt(Transform old)
        {
            parentTransform = old.parentTransform;
            parentTransform?.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children) child.parentTransform = this;
        }
    }

    /// <summary>
    /// Size = parent size × (anchorMax − anchorMin) + sizeDelta; the pivot sits at anchoredPosition
    /// from the anchors' reference point. A root canvas's rect transform is the screen.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f),
            m_AnchoredPosition, m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => m_AnchorMin; set => Resize(ref m_AnchorMin, value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Resize(ref m_AnchorMax, value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Resize(ref m_SizeDelta, value); }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        private bool IsScreen => parent == null && GetComponent<Canvas>() != null;
        private Rect ParentRect => parent is RectTransform rectParent ? rectParent.rect : new Rect();
        private Vector2 AnchorReference => ParentRect.min + Vector2.Scale(ParentRect.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));

        public Rect rect
        {
            get
            {
                // A root canvas takes the full screen size whatever its scaleFactor, whereas in
                // Unity a screen-space canvas is the screen size divided by its scale factor.
                Vector2 size = IsScreen ? new Vector2(Screen.width, Screen.height) : Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }

        public override Vector3 localPosition
        {
            get => IsScreen ? Vector2.Scale(rect.size, m_Pivot) : AnchorReference + m_AnchoredPosition;
            set => m_AnchoredPosition = (Vector2)value - AnchorReference;
        }

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            // Corners are plain offsets from position, with no rotation or scale, while Unity
            // passes them through the transform's full local-to-world matrix.
            Rect area = rect;
            Vector3 origin = position;
            corners[0] = origin + new Vector3(area.xMin, area.yMin);
            corners[1] = origin + new Vector3(area.xMin, area.yMax);
            corners[2] = origin + new Vector3(area.xMax, area.yMax);
            corners[3] = origin + new Vector3(area.xMax, area.yMin);
        }

        private void Resize(ref Vector2 field, Vector2 value)
        {
            Vector2 before = rect.size;
            field = value;
            if (rect.size == before) return;
            foreach (UIBehaviour behaviour in GetComponentsInChildren<UIBehaviour>())
                if (behaviour.gameObject.activeInHierarchy) StandIn.Send(behaviour, "OnRectTransformDimensionsChange");
        }
    }
}
