// A stand-in for the Unity engine: UI behaviours, raycasters, pointer data and input modules.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored here, whereas Unity's event data keeps the event
        /// system it is given.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public int pointerId { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            StandIn.raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            StandIn.raycasters.Remove(this);
            base.OnDisable();
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// Every enabled raycaster's hits.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Hits are left in the order the raycasters were enabled and report them, without the
            // sorting by sort order, depth and distance that Unity applies before results are
            // used.
            foreach (BaseRaycaster raycaster in StandIn.raycasters.ToArray()) raycaster.Raycast(eventData, raycastResults);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
            base.OnDisable();
        }

        protected virtual void Update()
        {
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    /// <summary>
    /// Keeps pointer data by id, each given a fresh raycast when it is made or moved.
    /// </summary>
    public abstract class PointerInputModule : BaseInputModule
    {
        private readonly Dictionary<int, PointerEventData> pointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            pressed = input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Ended || input.phase == TouchPhase.Canceled;
            return GetPointerEventData(input.fingerId, input.position);
        }

        protected PointerEventData GetLastPointerEventData(int id) => pointerData.TryGetValue(id, out PointerEventData data) ? data : null;

        protected PointerEventData GetPointerEventData(int id, Vector2 position)
        {
            if (!pointerData.TryGetValue(id, out PointerEventData data))
                pointerData[id] = data = new PointerEventData(EventSystem.current) { pointerId = id };
            var hits = new List<RaycastResult>();
            data.position = position;
            GetComponent<EventSystem>().RaycastAll(data, hits);
            data.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
            return data;
        }
    }

    /// <summary>
    /// Makes pointer data for each touch, or for the mouse (id −1) when there is none.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Only refreshes pointer data and its raycast, unlike Unity's module, which also sends
        /// pointer enter, exit, down, up, click and drag events.
        /// </summary>
        public override void Process()
        {
            if (Input.touchCount == 0) GetPointerEventData(-1, Input.mousePosition);
            foreach (Touch touch in Input.touches) GetTouchPointerEventData(touch, out _, out _);
        }
    }
}
