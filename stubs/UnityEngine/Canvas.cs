// Stand-in of the Unity engine: RectTransform, Canvas, CanvasGroup and RectTransformUtility. Layout is not run:
// a RectTransform keeps its anchors, pivot, size and position, and its rect is worked out from them and its parent.
using System;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// A Transform with anchors. Prefab JSON may give its values by Unity's serialized names or by the property names
    /// ("anchorMin", "anchorMax", "anchoredPosition", "sizeDelta", "pivot").
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField, FormerlySerializedAs("anchorMin")] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField, FormerlySerializedAs("anchorMax")] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField, FormerlySerializedAs("sizeDelta")] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField, FormerlySerializedAs("pivot")] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        RectTransform() { }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        /// <summary>The pivot's position relative to the anchors' reference point.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
            }
        }

        /// <summary>The rectangle in local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize();
                var size = new Vector2((m_AnchorMax.x - m_AnchorMin.x) * parentSize.x + m_SizeDelta.x, (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y + m_SizeDelta.y);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        Vector2 ParentSize() => parent is RectTransform p ? p.rect.size : Vector2.zero;

        /// <summary>Where the anchors put the pivot, in the parent's local space, when anchoredPosition is zero.</summary>
        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return new Vector2(pr.x + anchor.x * pr.width, pr.y + anchor.y * pr.height);
        }

        internal void CopyRectFrom(RectTransform source)
        {
            m_AnchorMin = source.m_AnchorMin;
            m_AnchorMax = source.m_AnchorMax;
            m_SizeDelta = source.m_SizeDelta;
            m_Pivot = source.m_Pivot;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>Its interactable flag is read by the Selectables below it, up to a group that ignores its parents.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField, FormerlySerializedAs("alpha")] float m_Alpha = 1f;
        [SerializeField, FormerlySerializedAs("interactable")] bool m_Interactable = true;
        [SerializeField, FormerlySerializedAs("ignoreParentGroups")] bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Whether the groups from this object up allow interaction, as Selectable asks.</summary>
        internal static bool AllowsInteraction(Transform from)
        {
            for (Transform t = from; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!g.interactable) return false;
                    if (g.m_IgnoreParentGroups) return true;
                }
            return true;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rectangle's plane, in its local space; false when the ray misses the plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            if (cam == null) return true;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
    }
}
