/*
 * Fits the assigned RectTransforms to the device safe area once, on Awake, by turning the safe
 * rectangle into normalized anchors. Apply does nothing when the area equals the last one applied.
 */
using UnityEngine;

namespace Turtles
{
	public class ApplySafeArea : MonoBehaviour
	{
		[SerializeField] private RectTransform[] rectTransforms;

		private Rect previousSafeArea;

		protected void Awake()
		{
			Apply();
		}

		private void Apply()
		{
			var area = Screen.safeArea;

			if (area != previousSafeArea)
			{
				foreach (var rectTransform in rectTransforms)
				{
					ApplySafeAreaToTransform(area, rectTransform);
				}

				previousSafeArea = area;
			}
		}

		private void ApplySafeAreaToTransform(Rect area, RectTransform rectTransform)
		{
			var anchorMin = area.position;
			var anchorMax = area.position + area.size;

			anchorMin.x /= Screen.width;
			// Only half the bottom inset is kept, e.g. a safe area starting 60px up on a 2000px
			// screen gives 0.015 instead of 0.03.
			anchorMin.y /= Screen.height * 2f; // we want half here

			anchorMax.x /= Screen.width;
			var p = anchorMax.y / Screen.height;
			var diff = 1.0f - p;
			// Pushes the top anchor a third of the way back toward the screen top, e.g. 0.94 gives
			// diff 0.06 and a result of 0.96.
			var n = p + diff * 0.333f; // 1/3 for apple notch
			anchorMax.y = n;

			rectTransform.anchorMin = anchorMin;
			rectTransform.anchorMax = anchorMax;
		}
	}
}
