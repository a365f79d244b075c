using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// Sends pointer events for every pointer of the frame: the touches, else the mouse. Each
	/// pointer gets enter and exit as the object under it changes, down when it is pressed, and
	/// up, and click when it is released over the object it was pressed on. A pointer that goes
	/// away is released and exits.
	/// </summary>
	public class PointerInteractionInputModule : BaseInputModule
	{
		private const int MousePointerId = -1;

		private readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();
		private readonly HashSet<int> pressedPointers = new HashSet<int>();

		public override void Process()
		{
			var seen = new HashSet<int>();
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					bool pressed = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
					seen.Add(touch.fingerId);
					ProcessPointer(GetPointer(touch.fingerId, touch.position), pressed);
				}
			}
			else if (Input.mousePresent)
			{
				seen.Add(MousePointerId);
				ProcessPointer(GetPointer(MousePointerId, Input.mousePosition), Input.GetMouseButton(0));
			}

			foreach (PointerEventData gone in new List<PointerEventData>(pointers.Values))
			{
				if (!seen.Contains(gone.pointerId))
				{
					Release(gone);
					SetHovered(gone, null);
					pointers.Remove(gone.pointerId);
				}
			}
		}

		public override bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData data;
			return pointers.TryGetValue(pointerId, out data) && data.pointerEnter != null;
		}

		private PointerEventData GetPointer(int pointerId, Vector2 position)
		{
			PointerEventData data;
			if (!pointers.TryGetValue(pointerId, out data))
			{
				data = new PointerEventData(eventSystem) { pointerId = pointerId, position = position };
				pointers[pointerId] = data;
			}
			data.delta = position - data.position;
			data.position = position;
			return data;
		}

		private void ProcessPointer(PointerEventData data, bool pressed)
		{
			eventSystem.RaycastAll(data, m_RaycastResultCache);
			RaycastResult raycast = FindFirstRaycast(m_RaycastResultCache);
			m_RaycastResultCache.Clear();
			data.pointerCurrentRaycast = raycast;
			SetHovered(data, raycast.gameObject);

			bool wasPressed = pressedPointers.Contains(data.pointerId);
			if (pressed && !wasPressed)
			{
				Press(data, raycast);
			}
			else if (!pressed && wasPressed)
			{
				Release(data);
			}
		}

		private void Press(PointerEventData data, RaycastResult raycast)
		{
			pressedPointers.Add(data.pointerId);
			data.eligibleForClick = true;
			data.pressPosition = data.position;
			data.pointerPressRaycast = raycast;
			data.rawPointerPress = raycast.gameObject;
			GameObject pressHandler = ExecuteEvents.ExecuteHierarchy(raycast.gameObject, data, ExecuteEvents.pointerDownHandler);
			// An object that only handles clicks is still the pressed one.
			data.pointerPress = pressHandler != null ? pressHandler : ExecuteEvents.GetEventHandler<IPointerClickHandler>(raycast.gameObject);
			data.clickTime = Time.unscaledTime;
		}

		private void Release(PointerEventData data)
		{
			if (!pressedPointers.Remove(data.pointerId))
			{
				return;
			}
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(data.pointerCurrentRaycast.gameObject);
			if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == clickHandler)
			{
				data.clickCount++;
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			}
			data.eligibleForClick = false;
			data.pointerPress = null;
			data.rawPointerPress = null;
		}

		/// <summary>
		/// The objects the pointer leaves get exit, from the old object up; those it comes over
		/// get enter, from the new object up. A parent shared by both gets neither.
		/// </summary>
		private static void SetHovered(PointerEventData data, GameObject target)
		{
			if (data.pointerEnter == target)
			{
				return;
			}

			var newHovered = new List<GameObject>();
			for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
			{
				newHovered.Add(t.gameObject);
			}

			foreach (GameObject old in data.hovered.ToArray())
			{
				if (!newHovered.Contains(old))
				{
					ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
					data.hovered.Remove(old);
				}
			}
			data.pointerEnter = target;
			foreach (GameObject entered in newHovered)
			{
				if (!data.hovered.Contains(entered))
				{
					ExecuteEvents.Execute(entered, data, ExecuteEvents.pointerEnterHandler);
					data.hovered.Add(entered);
				}
			}
		}
	}
}
