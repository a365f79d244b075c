/*
 * Reports whether the mouse, a touch or a custom pointer is over blocking UI, using the current
 * EventSystem. Each public check builds pointer event data and passes it to DoRaycast. DoRaycast
 * takes the first hit that is not under a NonBlockingUIObject and returns true only if that hit
 * came from a graphic raycaster. Service lookups are cached in static fields on first use.
 */
using Telrotra.Utils.EventSystems;
using Telrotra.Utils.InputHandling;
using Telrotra.Utils.Pointer;
using Telrotra.Utils.Services;
using System.Collections.Generic;
using UnityEngine;
using EventSystem = UnityEngine.EventSystems.EventSystem;
using PointerEventData = UnityEngine.EventSystems.PointerEventData;
using RaycastResult = UnityEngine.EventSystems.RaycastResult;

namespace Telrotra.Utils.UI
{
    public static class UIHelperMethods
    {
        /// <summary>
        /// Filled lazily by the properties below and kept for later calls.
        /// </summary>
        private static PointerInteractionService pointerService;
        private static InputService inputService;

        private static PointerInteractionService PointerService
        {
            get
            {
                // The locator is queried again only while the cached value is null.
                if (pointerService == null)
                {
                    pointerService = GlobalServiceLocator.Instance.Get<PointerInteractionService>();
                }

                return pointerService;
            }
        }

        private static InputService InputService
        {
            get
            {
                if (inputService == null)
                {
                    inputService = GlobalServiceLocator.Instance.Get<InputService>();
                }

                return inputService;
            }
        }

        public static bool IsMouseOverUIObject()
        {
            PointerEventData data = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition
            };
            return DoRaycast(data);
        }

        public static bool IsTouchOverUIObject(Touch touch)
        {
            PointerEventData data = new PointerEventData(EventSystem.current)
            {
                position = touch.position
            };
            return DoRaycast(data);
        }

        /// <summary>
        /// Looks for the given finger id among the current touches and returns false if none has
        /// it, for example after that finger has lifted.
        /// </summary>
        public static bool IsTouchOverUIObject(int fingerId)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == fingerId)
                {
                    return IsTouchOverUIObject(touch);
                }
            }

            return false;
        }

        /// <summary>
        /// Tests only the first touch. With no touches, the short-circuit skips GetTouch(0).
        /// </summary>
        public static bool IsTouchOverUIObject()
        {
            return Input.touchCount > 0 && IsTouchOverUIObject(Input.GetTouch(0));
        }

        public static bool IsPointerOverUIObject(IPointer pointer)
        {
            // The pointer's GUID becomes the pointer id, and its tag is carried in the event data.
            PointerInteractionEventData data = new PointerInteractionEventData(EventSystem.current)
            {
                pointerId = pointer.GUID,
                Tag = pointer.Tag
            };

            // A pointer that is neither a ray nor a spot keeps the default Type, origin, direction
            // and radius.
            if (pointer is IPointerRay)
            {
                IPointerRay ray = (pointer as IPointerRay);
                data.Origin = ray.Origin;
                data.Direction = ray.Direction;
                
                data.Type = PointerInteractionEventData.PointerType.Ray;
            }
            else if (pointer is IPointerSpot)
            {
                IPointerSpot spot = (pointer as IPointerSpot);
                data.Origin = spot.Origin;
                data.Radius = spot.Radius;
                data.Type = PointerInteractionEventData.PointerType.Spot;
            }

            return DoRaycast(data);
        }

        private static bool DoRaycast(PointerEventData eventData)
        {
            List<RaycastResult> candidates = new List<RaycastResult>();
            // RaycastAll sorts its results with the nearest hit first, so the first accepted
            // candidate is the frontmost.
            EventSystem.current.RaycastAll(eventData, candidates);

            RaycastResult result = FindFirstRaycast(candidates);

            // The default result returned when no candidate qualifies has no module or game
            // object, so it is invalid and nothing blocks.
            if (!result.isValid)
            {
                return false;
            }

            // A frontmost hit from any other raycast module, such as a physics raycaster, does not
            // count as UI.
            return result.module is PointerInteractionGraphicRaycaster || result.module is UnityEngine.UI.GraphicRaycaster;
        }

        private static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            for (int i = 0; i < candidates.Count; ++i)
            {
                // Candidates with no game object are skipped before the parent lookup.
                if (candidates[i].gameObject == null)
                    continue;

                // A hit on an object that has a NonBlockingUIObject on itself or a parent is
                // passed over, so the next candidate behind it decides.
                if (candidates[i].gameObject.GetComponentInParent<NonBlockingUIObject>() == null)
                {
                    return candidates[i];
                }
            }
            return new RaycastResult();
        }
    }
}
