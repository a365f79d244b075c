using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// Hits the graphics of its canvas with ray and spot pointers (PointerInteractionEventData): a
	/// ray where it crosses the canvas plane, a spot where it lies within its radius of the plane.
	/// Screen pointers are left to the canvas's GraphicRaycaster.
	/// </summary>
	[RequireComponent(typeof(Canvas))]
	public class PointerInteractionGraphicRaycaster : BaseRaycaster
	{
		[SerializeField]
		private bool ignoreReversedGraphics = true;

		private Canvas canvas;

		private Canvas Canvas
		{
			get
			{
				if (canvas == null)
				{
					canvas = GetComponent<Canvas>();
				}
				return canvas;
			}
		}

		public override Camera eventCamera
		{
			get { return Canvas != null && Canvas.worldCamera != null ? Canvas.worldCamera : Camera.main; }
		}

		public override int sortOrderPriority
		{
			get { return Canvas != null ? Canvas.sortingOrder : base.sortOrderPriority; }
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			PointerInteractionEventData pointerData = eventData as PointerInteractionEventData;
			if (pointerData == null || pointerData.Type == PointerInteractionEventData.PointerType.Screen || Canvas == null)
			{
				return;
			}

			Vector3 normal = transform.forward;
			Plane plane = new Plane(normal, transform.position);
			Vector3 hitPoint;
			float distance;
			if (pointerData.Type == PointerInteractionEventData.PointerType.Ray)
			{
				Ray ray = new Ray(pointerData.Origin, pointerData.Direction);
				// A ray coming from behind the canvas does not hit it when reversed graphics are
				// ignored.
				if ((ignoreReversedGraphics && Vector3.Dot(pointerData.Direction, normal) <= 0f) || !plane.Raycast(ray, out distance))
				{
					return;
				}
				hitPoint = ray.GetPoint(distance);
			}
			else
			{
				float signedDistance = plane.GetDistanceToPoint(pointerData.Origin);
				distance = Mathf.Abs(signedDistance);
				if (distance > pointerData.Radius)
				{
					return;
				}
				hitPoint = pointerData.Origin - plane.normal * signedDistance;
			}

			int depth = 0;
			foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
			{
				if (!graphic.isActiveAndEnabled || !graphic.raycastTarget)
				{
					continue;
				}
				RectTransform rectTransform = graphic.transform as RectTransform;
				Vector3 local = graphic.transform.InverseTransformPoint(hitPoint);
				if (rectTransform != null && !rectTransform.rect.Contains(new Vector2(local.x, local.y)))
				{
					continue;
				}
				// Graphics later in the hierarchy are drawn on top, so they get a greater depth,
				// as with Unity's GraphicRaycaster.
				resultAppendList.Add(new RaycastResult
				{
					gameObject = graphic.gameObject,
					module = this,
					distance = distance,
					index = resultAppendList.Count,
					depth = depth++,
					sortingOrder = Canvas.sortingOrder,
					worldPosition = hitPoint,
					worldNormal = -normal
				});
			}
		}
	}
}
