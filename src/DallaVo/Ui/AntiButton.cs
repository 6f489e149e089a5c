/*
 * Each frame, this polls the left mouse button and raises onPressedDown or onPressedUp only when
 * the pointer is not over this object or any of its descendants. That lets listeners react to
 * clicks that land elsewhere. ChildPressed decides this with an EventSystem raycast at the mouse
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DallaVo.Ui
{
	/// <summary>
	/// This component is used to detect when a click happens outside of a GameObject.
	/// </summary>
	public class AntiButton : MonoBehaviour
	{
		public event Action onPressedDown;

		public event Action onPressedUp;

		protected virtual void Update()
        {
            // The subscriber check is part of this condition, so a press with no down listener
            // falls through to the release check.
            if (Input.GetMouseButtonDown(0) && onPressedDown != null)
			{
				if (ChildPressed == false)
				{
					onPressedDown();
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				if (onPressedUp != null)
				{
					if (ChildPressed == false)
					{
						onPressedUp();
					}
				}					
			}
        }

        private bool ChildPressed
        {
	        get
	        {
		        var eventSystem = EventSystem.current;
		        var eventData = new PointerEventData(eventSystem);
		        var rayCastResults = new List<RaycastResult>();
					
		        eventData.position = Input.mousePosition;
		        eventSystem.RaycastAll(eventData, rayCastResults);
					
		        foreach( var rayCastResult in rayCastResults )
		        {
			        // GetComponentsInParent includes the hit object itself, so a hit on this
			        // object or on any descendant counts as inside.
			        if (Array.FindIndex(rayCastResult.gameObject.GetComponentsInParent<AntiButton>(), item => item == this) != -1)
			        {
				        return true;
			        }
		        }

		        return false;
	        }
        }
	}
}
