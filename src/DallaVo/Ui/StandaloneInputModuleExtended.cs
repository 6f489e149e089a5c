/*
 * Standalone input module that tracks each touch or left mouse press from down to up, before
 * running the base event processing each frame. It raises validTapOnUiObjectEvent when the press
 * ends on the same UI object, or under the same Button, as it began. Presses are stored per
 * pointer id: OnTouchDown adds the object hit at press time, and OnTouchUp finds that entry,
 * compares it with the object hit at release and removes it. Releases over objects tagged
 * InvisibleUI never raise the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    public class StandaloneInputModuleExtended : StandaloneInputModule
    {
        /// <summary>
        /// Result of one hit test: the raycast object and the GameObject of the Button on it or on
        /// its nearest ancestor, either of which may be null.
        /// </summary>
        public class TouchedObjectInfo
        {
            public readonly GameObject touchedObject;
            public readonly GameObject relatedPressableObject;

            public bool IsPressable
            {
                get
                {
                    return relatedPressableObject != null;
                }
            }

            public bool HasObject
            {
                get
                {
                    return touchedObject != null;
                }
            }

            public TouchedObjectInfo(GameObject initialTouchedObject, GameObject initialRelatedPressableObject)
            {
                this.touchedObject = initialTouchedObject;
                this.relatedPressableObject = initialRelatedPressableObject;
            }
        }

        private class TouchUiInteractionInfo
        {
            public readonly TouchedObjectInfo OnTouchDownUiObject;
            public readonly int touchId;

            public TouchUiInteractionInfo(TouchedObjectInfo initialTouchObject, int initialTouchId)
            {
                this.OnTouchDownUiObject = initialTouchObject;
                this.touchId = initialTouchId;
            }
        }

        private const string InvisibleUiTag = "InvisibleUI";

        public event Action<TouchedObjectInfo> validTapOnUiObjectEvent;

        /// <summary>
        /// Created lazily in Process; it holds one entry per pressed pointer id until that
        /// pointer's release is handled.
        /// </summary>
        private List<TouchUiInteractionInfo> uiInteractionTouches;

        /// <summary>
        /// Unused here.
        /// </summary>
        int TotalMaxTouches
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Records what was under the pointer at press time. A second press with an id already
        /// listed adds another entry, and a release removes only the first.
        /// </summary>
        private void OnTouchDown(PointerEventData pointerEvent)
        {
            var touchUiInteraction = new TouchUiInteractionInfo(GetPressedObjectInfo(pointerEvent), pointerEvent.pointerId);
            uiInteractionTouches.Add(touchUiInteraction);
        }

        private void OnTouchUp(PointerEventData pointerEvent)
        {
            TouchedObjectInfo currentTouchInfo = GetPressedObjectInfo(pointerEvent);

            for (int i = 0; i < uiInteractionTouches.Count; i++)
            {
                TouchUiInteractionInfo compareUiInteraction = uiInteractionTouches[i];
                if (compareUiInteraction.touchId == pointerEvent.pointerId)
                {
                    // Reaching the tag read means touchedObject is not null, because a match needs
                    // either the non-null press object or a non-null Button, and a Button is only
                    // found when a raycast object exists.
                    if (GetHasTouchedAndLiftedOnSameUiObject(compareUiInteraction.OnTouchDownUiObject, currentTouchInfo) == true &&
                        currentTouchInfo.touchedObject.tag != InvisibleUiTag)
                    {
                        if (validTapOnUiObjectEvent != null)
                        {
                            validTapOnUiObjectEvent(currentTouchInfo);
                        }
                    }

                    // The entry is removed whether or not the tap counted, so dragging off the
                    // object simply ends the press.
                    uiInteractionTouches.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// An exact object match wins; otherwise both hits must resolve to the same Button. For
        /// example, pressing a button's label and releasing on its background gives true, while
        /// pressing empty space gives false at once.
        /// </summary>
        public bool GetHasTouchedAndLiftedOnSameUiObject(TouchedObjectInfo OnTouchDownUiObject, TouchedObjectInfo OnTouchUpUiObject)
        {
            if (OnTouchDownUiObject.touchedObject == null)
            {
                return false;
            }
            else if (OnTouchDownUiObject.touchedObject == OnTouchUpUiObject.touchedObject)
            {
                return true;
            }
            else if (OnTouchDownUiObject.relatedPressableObject == null)
            {
                return false;
            }
            else if (OnTouchDownUiObject.relatedPressableObject == OnTouchUpUiObject.relatedPressableObject)
            {
                return true;
            }

            return false;
        }

        public override void Process()
        {
            if (uiInteractionTouches == null)
            {
                uiInteractionTouches = new List<TouchUiInteractionInfo>();
            }

            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];

                    bool unusedCreatedNew;
                    bool unusedPressed;

                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            // GetTouchPointerEventData fills the data with a raycast for this
                            // touch, so the hit reflects the touch's current position.
                            OnTouchDown(GetTouchPointerEventData(touch, out unusedCreatedNew, out unusedPressed));
                            break;

                        case TouchPhase.Ended:
                            OnTouchUp(GetTouchPointerEventData(touch, out unusedCreatedNew, out unusedPressed));
                            break;

                        // A cancelled touch is treated as a release and can still raise the tap
                        // event.
                        case TouchPhase.Canceled:
                            OnTouchUp(GetTouchPointerEventData(touch, out unusedCreatedNew, out unusedPressed));
                            break;

                        // Stationary or etc.. other phases.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Stored data for the left mouse pointer (id -1), null before it exists. Its
                // raycast comes from the last base.Process run, not from this frame's position.
                var pointerEvent = base.GetLastPointerEventData(-1);

                if (pointerEvent != null)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        OnTouchDown(pointerEvent);
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        OnTouchUp(pointerEvent);
                    }
                }
            }

            // Runs after the tap tracking so the usual UI event dispatch still happens each frame.
            base.Process();
        }

        protected TouchedObjectInfo GetPressedObjectInfo(PointerEventData pointerEvent)
        {
            if (pointerEvent == null)
            {
                return new TouchedObjectInfo(null, null);
            }

            GameObject gameObject = pointerEvent.pointerCurrentRaycast.gameObject;
            GameObject buttonResult = null;

            if (gameObject != null)
            {
                var button = gameObject.GetComponent<Button>();

                if (button == null)
                {
                    // Falls back to the nearest ancestor Button so that a press on a child graphic
                    // counts as pressing that button.
                    button = gameObject.GetComponentInParent<Button>();
                }

                if (button != null)
                {
                    buttonResult = button.gameObject;
                }
            }

            return new TouchedObjectInfo(gameObject, buttonResult);
        }
    }
}
