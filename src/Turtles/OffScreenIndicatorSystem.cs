/*
 * Keeps at most one off-screen indicator per world target, keyed by the target's transform.
 * ShowIndicatorEvent and DestroyIndicatorEvent arriving through GlobalEvents add and remove
 * entries. Each LateUpdate rechecks every target against the camera and that target's normalized
 * borders. An indicator is hidden once its target is on screen or destroyed, and it is respawned
 * under the other side's parent when the target crosses sides. Update separately slides middleRect
 * vertically with the camera's pitch. InjectDependencies must run before Start, because Start
 * subscribes through globalEvents and every frame uses the camera service.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class OffScreenIndicatorSystem : MonoBehaviour
    {
        [SerializeField]
        private OffScreenIndicator indicatorPrefab = null;

        [SerializeField]
        private UnityEngine.RectTransform middleRect = null;

        [SerializeField]
        private float middleRectYPosOffset = 0.0f;

        [SerializeField]
        private float middleRectLerpSpeed = 7.5f;

        [SerializeField]
        private RectTransform leftContentParent = null;

        [SerializeField]
        private RectTransform rightContentParent = null;

        /// <summary>
        /// Target to live indicator. An entry is removed as soon as it is destroyed, while its
        /// object stays on screen through the hide animation.
        /// </summary>
        private Dictionary<Transform, OffScreenIndicator> indicators;

        private GlobalEvents globalEvents;
        private PlayerCameraService cameraService;
        /// <summary>
        /// Pitch from the previous frame, used to detect a sudden jump in the signed angle.
        /// </summary>
        private float previousAngle;
        private Vector2 middleRectPos;

        public void InjectDependencies(GlobalEvents globalEvents, PlayerCameraService playerCameraService)
        {
            this.globalEvents = globalEvents;
            this.cameraService = playerCameraService;
        }

        protected void Start()
        {
            indicators = new Dictionary<Transform, OffScreenIndicator>();

            globalEvents.Subscribe<ShowIndicatorEvent>(OnShowIndicatorEvent);
            globalEvents.Subscribe<DestroyIndicatorEvent>(OnDestroyIndicatorEvent);
        }

        protected void OnDestroy()
        {
            globalEvents.Unsubscribe<ShowIndicatorEvent>(OnShowIndicatorEvent);
            globalEvents.Unsubscribe<DestroyIndicatorEvent>(OnDestroyIndicatorEvent);
        }

        protected void Update()
        {
            UpdateLocalRects();
        }

        /// <summary>
        /// Runs after every Update, so the indicator checks see target positions that moved during
        /// this frame.
        /// </summary>
        protected void LateUpdate()
        {
            UpdateIndicators();
        }

        /// <summary>
        /// Pitch is the signed angle between the camera's forward vector and that vector flattened
        /// onto the ground plane, measured around the camera's right axis.
        /// </summary>
        private void UpdateLocalRects()
        {
            Vector3 projectedForward = cameraService.CameraForward;
            projectedForward.y = 0.0f;
            projectedForward = Vector3.Normalize(projectedForward);
            float angle = Vector3.SignedAngle(
                projectedForward,
                cameraService.CameraForward,
                cameraService.CameraRight
            );
            // InverseLerp clamps and maps -90..90 degrees to 0..1, then the value is scaled to
            // screen height and centred. On a 1080-pixel screen with zero offset, 45 degrees gives
            // 0.75*1080-540 = 270.
            middleRectPos = new Vector2(0.0f, Mathf.InverseLerp(-90.0f, 90.0f, angle) * Screen.height - Screen.height / 2.0f + middleRectYPosOffset);
           
            // A change of more than 160 degrees in one frame counts as a jump across the range.
            // The target is pushed a further 200 plus the offset past its edge, and the rect snaps
            // there and eases back on later frames instead of gliding through the middle.
            if (Mathf.Abs(angle - previousAngle) > 160.0f)
            {
                middleRectPos.y += middleRectPos.y > 0.0f ? middleRectYPosOffset + 200.0f : -middleRectYPosOffset - 200.0f;
                this.middleRect.anchoredPosition = middleRectPos;
            }
            previousAngle = angle;

            // The easing fraction depends on frame time: at speed 7.5 and 60 fps it closes 7.5/60
            // = 12.5% of the remaining distance each frame.
            this.middleRect.anchoredPosition =
            Vector2.Lerp(
                this.middleRect.anchoredPosition,
                middleRectPos,
                middleRectLerpSpeed * Time.deltaTime
            );
        }

        private void UpdateIndicators()
        {
            // Iterates over a copy, because DestroyIndicator and ShowIndicator remove and add
            // keys, and changing the live dictionary would break the enumeration.
            var indicatorsClone = new Dictionary<Transform, OffScreenIndicator>(indicators);

            foreach (var indicator in indicatorsClone)
            {
                // Unity's overloaded null check is also true for a transform whose object has been
                // destroyed.
                if (indicator.Key == null)
                {
                    DestroyIndicator(indicator.Value);
                }
                else
                {
                    RectTransform appropriateParent = GetAppropriateParent(indicator.Key, indicator.Value.Borders);
                    if (appropriateParent == null)
                    {
                        DestroyIndicator(indicator.Value);
                    }
                    else if (
                        (indicator.Value.LeftOfTarget && appropriateParent != leftContentParent) ||
                        (!indicator.Value.LeftOfTarget && appropriateParent != rightContentParent))
                    {
                        DestroyIndicator(indicator.Value);
                        ShowIndicator(indicator.Value.Target, indicator.Value.Portret, indicator.Value.Borders, indicator.Value.Masked);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null while the target is inside the bordered area; otherwise returns the parent
        /// for the side the target is on.
        /// </summary>
        private RectTransform GetAppropriateParent(Transform target, NormalizedBorders borders)
        {
            bool leftOfScreen;
            if (IsTransformWithinScreen(target, borders, out leftOfScreen))
            {
                return null;
            }
            else
            {
                if (leftOfScreen)
                {
                    return leftContentParent;
                }
                else
                {
                    return rightContentParent;
                }
            }
        }

        /// <summary>
        /// Pixel position divided by screen size gives 0..1 coordinates: x = 960 on a 1920-wide
        /// screen is 0.5. The side comes from the direction to the target against the camera's
        /// right vector, so it is defined even for targets behind the camera.
        /// </summary>
        private bool IsTransformWithinScreen(Transform target, NormalizedBorders borders, out bool leftOfScreen)
        {
            Vector2 targetScreenPos = cameraService.WorldToScreenPoint(target.position);

            Vector2 normalizedScreenPos = new Vector2(
                targetScreenPos.x / Screen.width,
                targetScreenPos.y / Screen.height
            );

            Vector3 direction = (target.position - cameraService.CameraPosition).normalized;

            leftOfScreen = Vector3.Dot(cameraService.CameraRight, direction) < 0.0f;
            // Visible only when the target is in front of the camera and strictly inside the
            // borders. With left and right borders of 0.1, x must lie between 0.1 and 0.9.
            return
                Vector3.Dot(cameraService.CameraForward, direction) > 0.0f &&
                normalizedScreenPos.x > borders.MinX && normalizedScreenPos.x < borders.MaxX &&
                normalizedScreenPos.y > borders.MinY && normalizedScreenPos.y < borders.MaxY;
        }

        private void OnShowIndicatorEvent(ShowIndicatorEvent indicatorEvent)
        {
            if (indicators.ContainsKey(indicatorEvent.Target)) return;

            ShowIndicator(indicatorEvent.Target, indicatorEvent.Portret, indicatorEvent.Borders, indicatorEvent.Masked);
        }
        private void ShowIndicator(Transform target, Sprite portret, NormalizedBorders borders, bool masked)
        {
            if (indicators.ContainsKey(target)) return;

            RectTransform parent = GetAppropriateParent(target, borders);
            // A target already on screen gets no indicator, and this class creates one later only
            // in response to another show request.
            if (parent == null) return;

            bool LeftOfScreen = parent == leftContentParent;

            OffScreenIndicator indicator = Instantiate<OffScreenIndicator>(indicatorPrefab, parent);
            indicator.Show(target, portret, LeftOfScreen, borders, masked);

            indicators.Add(target, indicator);
        }

        /// <summary>
        /// A DestroyIndicatorEvent for a transform with no indicator is ignored.
        /// </summary>
        private void OnDestroyIndicatorEvent(DestroyIndicatorEvent indicatorEvent)
        {
            if (indicators.ContainsKey(indicatorEvent.Transform))
            {
                DestroyIndicator(indicators[indicatorEvent.Transform]);
            }
        }
        /// <summary>
        /// The entry is removed at once so that the target can get a new indicator straight away.
        /// The old object plays its hide animation and is destroyed half a second later by a
        /// coroutine running on this system.
        /// </summary>
        private void DestroyIndicator(OffScreenIndicator indicator)
        {
            if (indicators.ContainsKey(indicator.Target))
            {
                indicators.Remove(indicator.Target);
            }

            StartCoroutine(DestroyIndicatorRoutine(indicator));
        }

        private IEnumerator DestroyIndicatorRoutine(OffScreenIndicator indicator)
        {
            indicator.Hide();
            yield return new WaitForSeconds(0.5f);
            Destroy(indicator.gameObject);
        }
    }
}
