/*
 * Polls touches each frame and, for each touch that has just begun, casts a ray from the camera
 * through the touch point and taps the ITappable on the hit collider. A new touch over a UI
 * element ends the scan for that frame, and IsInputBlocked drops taps without affecting the UI
 * check.
 */
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;
using UnityEngine.EventSystems;

namespace Turtles
{
    /// <summary>
    /// Handles tapping on valid targets.
    /// </summary>
    public class PlayerTapExecutor : Executor
    {
        Camera camera;
        /// <summary>
        /// Set from outside; while true, taps are ignored after the UI check.
        /// </summary>
        public bool IsInputBlocked { get; set; }

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic)
        {
            camera = graphic.GetComponentInChildren<Camera>();
        }

        public void Update()
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];

                    if (touch.phase == TouchPhase.Began)
                    {
                        // This returns rather than skipping one touch, so a new touch over UI also
                        // drops every later touch that began this frame.
                        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                            return;

                        RegisterNewTap(touch.position);
                    }
                }
            }
        }

        void RegisterNewTap(Vector2 screenSpacePosition)
        {
            if (IsInputBlocked)
                return;

            RaycastHit hitInfo;

            // Only the first collider hit is used, with no limit on distance and the default layer
            // mask.
            if (Physics.Raycast(camera.ScreenPointToRay(screenSpacePosition), out hitInfo))
            {
                // The lookup is on the collider's own GameObject, so an ITappable on a parent
                // object is not found.
                ITappable tappable = hitInfo.collider.GetComponent<ITappable>();
                if (tappable != null)
                {
                    tappable.Tap(hitInfo.point, hitInfo.collider);
                }
            }
        }
    }
}
