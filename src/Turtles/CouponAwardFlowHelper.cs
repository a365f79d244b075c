/*
 * Tracks which step the coupon award sequence is on and raises events when the step changes and
 * when the sequence starts or stops. IsRunning is true in every state except None. Start and end
 * go through StartFlow and EndFlow; SetStep only moves the flow forward while it runs.
 */
using System;
using Telrotra.Utils.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class CouponAwardFlowHelper
    {
        /// <summary>
        /// The declaration order matters, because SetStep and IsFurtherThan compare these values as
        /// numbers.
        /// </summary>
        public enum CouponAwardFlowStates
        {
            None,
            GoingToStartDelayed,
            LevelSelectAnimation,
            InventoryAnimation,
            PuzzleIdle,
            PuzzleAnimatingCoupon,
            Website
        }

        private CouponAwardFlowStates currentState;
        public event Action StartedRunningEvent;
        public event Action StoppedRunningEvent;
        public event Action<CouponAwardFlowStates> ChangedCurrentStateEvent;
        
        public bool IsRunning => CurrentState != CouponAwardFlowStates.None;
        public CouponAwardFlowStates CurrentState
        {
            get { return currentState; }
            private set
            {
                currentState = value;
                // Raised on every assignment, even when the new value equals the old one.
                ChangedCurrentStateEvent?.Invoke(currentState);
            }
        }
        public ManualLayerStarter LayerStarter { get; set; }
        
        public void GoingToStartDelayed()
        {
            CurrentState = CouponAwardFlowStates.GoingToStartDelayed;
        }
        public void StartFlow()
        {
            StartFlow(CouponAwardFlowStates.LevelSelectAnimation);
        }
        public void EndFlow()
        {
            CurrentState = CouponAwardFlowStates.None;
            StoppedRunningEvent?.Invoke();
        }
        public void StartFlow(CouponAwardFlowStates startingState)
        {
            // A start is allowed when the flow is idle or has only been marked as a pending
            // delayed start. Starting from GoingToStartDelayed still raises StartedRunningEvent.
            if (IsRunning == false || CurrentState == CouponAwardFlowStates.GoingToStartDelayed)
            {
                CurrentState = startingState;
                StartedRunningEvent?.Invoke();
            }
            else
            {
                Debug.LogError("CouponAward was already running");
            }
        }

        /// <summary>
        /// Rejects None and calls made while not running, and logs an error in both cases.
        /// </summary>
        public void SetStep(CouponAwardFlowStates startingState)
        {
            if (startingState == CouponAwardFlowStates.None || IsRunning == false)
            {
                Debug.LogError("Starting & Stopping the flow have dedication functions");
                return;
            }
            
            // Steps only go forward. For example, from InventoryAnimation, a request for
            // LevelSelectAnimation is ignored and a request for PuzzleIdle is applied.
            if (CurrentState < startingState){CurrentState = startingState;}
        }

        public bool IsFurtherThan(CouponAwardFlowStates state)
        {
            return CurrentState>state;
        }
    }
}
