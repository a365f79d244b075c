/*
 * State actions that connect the camera and input executors to the state flow.
 * PlaceGyroCameraAction waits for a spawnpoint entity, recalibrates the gyro to that spawnpoint's
 * rotation, and places the player there. Most scoped actions call
 * GyroCameraExecutor.UpdateRotation on every scope update, so the gyro rotation only moves the
 * camera while one of them is active. The focus and lock actions also set up the focus helper when
 * the scope starts and release it when the scope stops. The remaining actions raise paired lock
 * and unlock events, refresh which memorabilia are in view, or poll taps each frame.
 */
using System;
using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Events;
using Telrotra.Utils.Animations;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using Telrotra.Utils.Entities;
using System.Collections;
using Telrotra.Utils.Pooling;
using Telrotra.Utils.TimeKeeping;
using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Finds the tagged spawnpoint and moves the player and the gyro reference to its pose when the
    /// state begins.
    /// </summary>
    public class PlaceGyroCameraAction : StateAction
    {
        PlayerService playerService;
        GyroHelperService gyroHelperService;
        CoroutineService coroutineService;
        /// <summary>
        /// Live filter over the entity database for entities tagged PLAYER_SPAWNPOINT; its Count
        /// can grow while PlaceCamera is waiting.
        /// </summary>
        EntityAnyTagFilter spawnpointFilter;
        Transform spawnpointTransform;

        public void InjectDependencies(PlayerService playerService, GyroHelperService gyroHelperService, CoroutineService coroutineService, EntityDatabase entityDatabase)
        {
            this.playerService = playerService;
            this.gyroHelperService = gyroHelperService;
            this.coroutineService = coroutineService;
            this.spawnpointFilter = new EntityAnyTagFilter(entityDatabase, new string[] { "PLAYER_SPAWNPOINT" });
        }

        protected override void OnStateStarting(Action onCompleteCallback)
        {
            // The completion callback runs straight after the coroutine is queued, so the state
            // does not wait for a spawnpoint to be found.
            coroutineService.StartCoroutine(PlaceCamera(), this, "");
            onCompleteCallback();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            coroutineService.StartCoroutine(PlaceCamera(), this, "");
        }

        /// <summary>
        /// If no spawnpoint exists yet, it checks once per frame until one appears or the timer
        /// expires, and logs an error if none turned up; with several spawnpoints only the first
        /// one enumerated is used.
        /// </summary>
        IEnumerator PlaceCamera()
        {
            if (spawnpointFilter.Count == 0)
            {
                Timer timer = new Timer(1);

                while (!timer.expired)
                {
                    if (spawnpointFilter.Count > 0)
                        break;
                    yield return null;
                }

                if(spawnpointFilter.Count == 0)
                    Debug.LogError("No spawnpoint was found in any of the open scenes");
            }
            else if (spawnpointFilter.Count > 1)
            {
                Debug.LogError("More than one spawnpoint was found, using the first one.");
            }

            // The loop breaks after the first entity, and nothing is placed if the filter is still
            // empty; each spawnpoint entity must be a MonoBehaviour so its transform can be read.
            foreach (IEntity entity in spawnpointFilter)
            {
                spawnpointTransform = (entity as MonoBehaviour).transform; 
                // The gyro is recalibrated to the spawnpoint rotation first, then the player is
                // placed at the same position and rotation.
                gyroHelperService.Recalibrate(spawnpointTransform.rotation);
                playerService.PlacePlayer(spawnpointTransform.position, spawnpointTransform.rotation);
                break;
            }
        }
    }

    /// <summary>
    /// Applies gyro rotation to the camera on every update while the scope is active, with no focus
    /// or lock.
    /// </summary>
    public class ScopedARCameraInputAction : ScopedStateAction<ScopedARCameraInputAction>
    {
        GyroCameraExecutor arCameraExecutor;

        public void InjectDependencies(GyroCameraExecutor arCameraExecutor)
        {
            this.arCameraExecutor = arCameraExecutor;
        }

        protected override void OnScopeUpdate()
        {
            base.OnScopeUpdate();

            arCameraExecutor.UpdateRotation();
        }
    }

    /// <summary>
    /// Focuses the camera on the focus service's current target while the scope runs, and refocuses
    /// after a memorabilia swap.
    /// </summary>
    public class ScopedFocusCameraAction : ScopedStateAction<ScopedFocusCameraAction>
    {
        /// <summary>
        /// Duration passed to the executor both when focusing in and when removing the focus on
        /// stop.
        /// </summary>
        [SerializeField] private float dampTime;

        FocusCameraHelperService focusCameraHelperService;
        GyroCameraExecutor arCameraExecutor;
        CustomizableHangoutService customizableHangoutService;
        CoroutineService coroutineService;

        public void InjectDependencies(GyroCameraExecutor arCameraExecutor, FocusCameraHelperService focusCameraHelperService, CustomizableHangoutService customizableHangoutService, CoroutineService coroutineService)
        {
            this.focusCameraHelperService = focusCameraHelperService;
            this.arCameraExecutor = arCameraExecutor;
            this.customizableHangoutService = customizableHangoutService;
            this.coroutineService = coroutineService;

            // The subscription is made at injection, which runs each time the state is entered,
            // and removed on scope stop.
            customizableHangoutService.SwappedMemorabilia += OnSwappedMemorabiliaEvent;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            CameraFocusHelper.FocusTarget target = focusCameraHelperService.GetFocusedTarget();
            // The target is read once when the scope starts; later changes only take effect
            // through the swap handler.
            arCameraExecutor.InitiateFocus(dampTime, target);
        }

        protected override void OnScopeUpdate()
        {
            base.OnScopeUpdate();

            arCameraExecutor.UpdateRotation();
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();

            customizableHangoutService.SwappedMemorabilia -= OnSwappedMemorabiliaEvent;
            arCameraExecutor.RemoveFocus(dampTime);
        }

        void OnSwappedMemorabiliaEvent(HangoutCustomizable customizable, HangoutMemorabilia memorabilia)
        {
            // Stopping this context first cancels any delayed zoom still waiting, so rapid swaps
            // lead to a single refocus for the latest swap.
            coroutineService.StopContext(this);
            coroutineService.StartCoroutine(DelayedZoomRoutine(customizable, memorabilia), this, "");
        }

        IEnumerator DelayedZoomRoutine(HangoutCustomizable customizable, HangoutMemorabilia memorabilia)
        {
            // Waits 0.75 seconds of scaled game time before checking the selection.
            yield return new WaitForSeconds(0.75f);

            // Refocuses only if the swapped customizable is still the selected one and is not
            // null, so a swap followed by a quick deselect or reselect does not pull the camera.
            if (customizable == customizableHangoutService.SelectedCustomizable && customizable != null)
            {
                CameraFocusHelper.FocusTarget target = focusCameraHelperService.GetFocusedTarget();
                arCameraExecutor.InitiateFocus(dampTime, target);
            }
        }
    }

    /// <summary>
    /// Freezes the camera at its current rotation for the length of the scope and still runs the
    /// per-frame update so the focus helper can apply the lock.
    /// </summary>
    public class ScopedLockCameraAction : ScopedStateAction<ScopedLockCameraAction>
    {
        [SerializeField] private float dampTime;

        GyroCameraExecutor arCameraExecutor;

        public void InjectDependencies(GyroCameraExecutor arCameraExecutor)
        {
            this.arCameraExecutor = arCameraExecutor;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            arCameraExecutor.LockCamera();
        }

        protected override void OnScopeUpdate()
        {
            base.OnScopeUpdate();

            arCameraExecutor.UpdateRotation();
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();

            // The lock is released through RemoveFocus, which copies the locked yaw into the
            // gyro-driven rotation before the helper drops the lock.
            arCameraExecutor.RemoveFocus(dampTime);
        }
    }

    public class LockCameraEvent : FlowEvent
    { }

    public class UnlockCameraEvent : FlowEvent
    { }

    /// <summary>
    /// Raises LockCameraEvent when the scope starts and UnlockCameraEvent when it stops, so
    /// listeners on the global events see a matched pair.
    /// </summary>
    public class ScopedLockPlayerCameraAction : ScopedStateAction<ScopedLockPlayerCameraAction>
    {
        GlobalEvents globalEvents;

        public void InjectDependencies(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            globalEvents.Invoke(new LockCameraEvent());
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();

            globalEvents.Invoke(new UnlockCameraEvent());
        }
    }

    /// <summary>
    /// Only the per-frame update does work here: it lets the executor fire view enter and view exit
    /// on memorabilia.
    /// </summary>
    public class ScopedLookAtMemorabiliaAction : ScopedStateAction<ScopedLookAtMemorabiliaAction>
    {
        LookAtMemorabiliaExecutor lookAtMemorabiliaExecutor;

        public void InjectDependencies(LookAtMemorabiliaExecutor lookAtMemorabiliaExecutor)
        {
            this.lookAtMemorabiliaExecutor = lookAtMemorabiliaExecutor;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();
        }

        protected override void OnScopeUpdate()
        {
            base.OnScopeUpdate();
            lookAtMemorabiliaExecutor.UpdateMemorabiliaInView();
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
        }
    }

    /// <summary>
    /// Despite its name this is a plain StateAction, so taps are polled on every state update for
    /// as long as the state runs.
    /// </summary>
    public class ScopedTapInteractionAction : StateAction
    {
        PlayerTapExecutor playerTapExecutor;

        public void InjectDependencies(PlayerTapExecutor playerTapExecutor)
        {
            this.playerTapExecutor = playerTapExecutor;
        }

        protected override void OnStateUpdate()
        {
            base.OnStateUpdate();
            playerTapExecutor.Update();
        }
    }
}
