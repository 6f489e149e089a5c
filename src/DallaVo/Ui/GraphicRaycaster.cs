/*
 * Extends Unity's UI graphic raycaster so that every result list from either Raycast overload
 * passes through the optional static filter after the base raycast appends to it. The raycaster
 * registers itself with the serialized uiPanel in Awake and unregisters in OnDestroy, so uiPanel
 * must be assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DallaVo.Ui
{
    public class GraphicRaycaster : UnityEngine.UI.GraphicRaycaster
    {
        /// <summary>
        /// Shared by every instance; it receives the whole list passed in, including any entries
        /// that were in it before this raycaster appended its own.
        /// </summary>
        public static Action<List<RaycastResult>> filterRaycastArrayDelegate;

        [SerializeField]
        private UiPanel uiPanel;

        protected override void Awake()
        {
            base.Awake();
            uiPanel.OnRaycasterAdded(this);
        }

        public void Raycast(Vector2 position, EventSystem eventSystem, List<RaycastResult> resultAppendList)
        {
            PointerEventData eventData = new PointerEventData(eventSystem);
            eventData.position = position;
            Raycast(eventData, resultAppendList);
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            base.Raycast(eventData, resultAppendList);
            if (filterRaycastArrayDelegate != null)
            {
                filterRaycastArrayDelegate(resultAppendList);
            }
        }

        protected override void OnDestroy()
        {
            uiPanel.OnRaycasterRemoved(this);
            base.OnDestroy();
        }
    }
}
