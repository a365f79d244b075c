/*
 * Shows or hides indicator objects for each scroll direction of the ScrollRect on the same object.
 * OnEnable caches the ScrollRect, subscribes to its value changes and applies the current
 * normalized position at once. OnDisable unsubscribes. Each change passes every indicator to
 * SetIndicator, which compares one axis of the normalized position with 0 or 1.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    /// <summary>
    ///     Add to GameObject with ScrollRect component.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ToggleScrollIndicators : MonoBehaviour
    {
        #region NestedTypes

        /// <summary>
        /// A serialized pairing of a direction with the object to show while that direction can
        /// still scroll.
        /// </summary>
        [Serializable]
        public class ScrollIndicator
        {
            [SerializeField] private Direction direction;

            public Direction Direction
            {
                get { return direction; }
            }

            [SerializeField] private GameObject targetGameObject;

            public GameObject TargetGameObject
            {
                get { return targetGameObject; }
            }
        }

        public enum Direction
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }
        #endregion
        
        /// <summary>
        /// Several entries may share a direction, and each one is set on its own.
        /// </summary>
        [SerializeField] private ScrollIndicator[] scrollIndicators;

        private ScrollRect scrollRect;

        protected void OnEnable()
        {
            scrollRect = GetComponent<ScrollRect>();
            scrollRect.onValueChanged.AddListener(OnScrollRectValueChangedEvent);

            // Applied at once so the indicators are correct before the first scroll event arrives.
            SetIndicators(scrollRect.normalizedPosition);
        }

        protected void OnDisable()
        {
            // A disabled component stops reacting to scrolling, and OnEnable adds the listener
            // again when it is re-enabled.
            scrollRect.onValueChanged.RemoveListener(OnScrollRectValueChangedEvent);
        }

        private void OnScrollRectValueChangedEvent(Vector2 scrollPosition)
        {
            SetIndicators(scrollPosition);
        }

        private void SetIndicators(Vector2 scrollPosition)
        {
            for (int i = 0; i < scrollIndicators.Length; i++)
            {
                SetIndicator(scrollIndicators[i], scrollPosition);
            }
        }

        /// <summary>
        /// LEFT hides only at exactly 0 and RIGHT only at exactly 1. Vertically 1 is the top, so UP
        /// hides only at exactly 1 and DOWN only at exactly 0. A position that stops just short
        /// keeps them shown. Targets must be assigned.
        /// </summary>
        private void SetIndicator(ScrollIndicator scrollIndicator, Vector2 scrollPosition)
        {
            if (scrollIndicator.Direction == Direction.LEFT)
            {
                // With x at 0.3 both LEFT and RIGHT are active. At x 0 only RIGHT stays active.
                scrollIndicator.TargetGameObject.SetActive(scrollPosition.x > 0);
            }
            else if (scrollIndicator.Direction == Direction.RIGHT)
            {
                scrollIndicator.TargetGameObject.SetActive(scrollPosition.x < 1);
            }
            else if (scrollIndicator.Direction == Direction.UP)
            {
                // With y at 1 the view is at the top, so UP hides while DOWN stays active.
                scrollIndicator.TargetGameObject.SetActive(scrollPosition.y < 1);
            }
            else if (scrollIndicator.Direction == Direction.DOWN)
            {
                scrollIndicator.TargetGameObject.SetActive(scrollPosition.y > 0);
            }
        }
    }
}
