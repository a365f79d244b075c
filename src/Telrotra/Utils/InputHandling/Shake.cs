/*
 * Detects a shake of a tracked object from the position and forward that positionAndForwardFunc
 * supplies on each Update. Each frame's movement is expressed in the object's facing frame and
 * reduced by the subclass's FlattenIrrelevantAxes. It is then compared with recent movements to
 * find a direction reversal and added to a 0.2 second window that gives the average speed. A shake
 * begins when a reversal happened within 0.4 seconds and the speed reaches 0.75 units per second.
 * Timing uses real time since startup, so the time scale does not affect it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public abstract class Shake : IShake
    {
        #region constants
        public struct PositionAndForward
        {
            public Vector3 Position;
            public Vector3 Forward;
            public PositionAndForward(Vector3 position, Vector3 forward)
            {
                this.Position = position;
                this.Forward = forward;
            }
        }

        private const float MAX_SHAKE_TIME_SECONDS = 0.4f;
        private const float MIN_SHAKE_SPEED = 0.75f;
        private const float CHANGE_DIRECTION_SENSITIVITY = -0.0025f;

        /// <summary>
        /// The same 0.2 second span limits both the speed window and the movement history used to
        /// find reversals.
        /// </summary>
        private readonly float SECONDS_SPAN_TO_CHECK_FOR_CHANGED_DIRECTION = 0.2f;
        #endregion

        #region properties
        public IInputInteractableConfiguration Configuration { get; }
        public bool Exists { get { return true; } }
        public Vector3 ShakeDelta { get; private set; }
        /// <summary>
        /// Both hold -1 whenever no shake is running, both before the first shake and after each
        /// one ends.
        /// </summary>
        public float ShakeDuration { get; private set; } = -1f;
        public float ShakeStart { get; private set; } = -1f;

        public bool IsShaking { get; private set; }

        public bool OnShakeStarted { get; private set; }

        public bool OnShakeEnded { get; private set; }
        #endregion

        #region fields
        /// <summary>
        /// Zero means Update has not run yet; the first call only records a starting point.
        /// </summary>
        float lastTimeUpdated;
        float timeChangedDirection;
        Func<PositionAndForward> positionAndForwardFunc;

        List<KeyValuePair<float, Vector3>> previousMovements = new();
        List<KeyValuePair<float, float>> previousDistances = new();
        float distanceSinceChangedDirection;
        Vector3 lastFramePosition;
        Vector3 currentShakeDirection;
        #endregion

        #region constructor
        protected Shake(IInputInteractableConfiguration configuration, Func<PositionAndForward> positionAndForwardFunc)
        {
            this.Configuration = configuration;
            this.positionAndForwardFunc = positionAndForwardFunc;
        }
        #endregion

        #region IInputInteractable
        public void Update()
        {
            OnShakeStarted = false;
            OnShakeEnded = false;

            float timeNow = Time.realtimeSinceStartup;
            PositionAndForward positionAndForward = positionAndForwardFunc.Invoke();

            // Rotating by FromToRotation(forward, Vector3.forward) expresses movement relative to
            // the facing: with forward along +X, a step along +X becomes a step along +Z.
            Vector3 moveDeltaInCurrentFrame = Quaternion.FromToRotation(positionAndForward.Forward, Vector3.forward) * (positionAndForward.Position - lastFramePosition);
            moveDeltaInCurrentFrame = FlattenIrrelevantAxes(moveDeltaInCurrentFrame);
            if (lastTimeUpdated == 0)
            {
                lastFramePosition = positionAndForward.Position;
                previousMovements.Add(new KeyValuePair<float, Vector3>(timeNow, moveDeltaInCurrentFrame));
                lastTimeUpdated = Time.realtimeSinceStartup;
                return;
            }

            float deltaTimeSinceLastUpdate = timeNow - lastTimeUpdated;
            lastTimeUpdated = timeNow;

            float timeSinceChangedDirection = timeNow - timeChangedDirection;

            // Reversals are searched for only when idle, or when this frame's movement opposes the
            // current shake direction. A dot product below -0.0025 with any remembered movement
            // counts: (0, 0.1, 0) after (0, -0.1, 0) gives -0.01 and qualifies, while (0, 0.04, 0)
            // after (0, -0.04, 0) gives -0.0016 and does not.
            if (!IsShaking || Vector3.Dot(currentShakeDirection, moveDeltaInCurrentFrame) < 0)
            {
                for (int i = 0; i < previousMovements.Count; i++)
                {
                    if (Vector3.Dot(moveDeltaInCurrentFrame, previousMovements[i].Value) < CHANGE_DIRECTION_SENSITIVITY)
                    {
                        previousMovements.Clear();
                        timeChangedDirection = timeNow;
                        currentShakeDirection = moveDeltaInCurrentFrame;
                        break;
                    }
                }
            }

            previousDistances.Add(new KeyValuePair<float, float>(deltaTimeSinceLastUpdate, moveDeltaInCurrentFrame.magnitude));
            float totalMovementInPreviousFrames = 0;
            float totalTimeInPreviousFrames = 0;
            foreach (var distance in previousDistances)
            {
                totalTimeInPreviousFrames += distance.Key;
                totalMovementInPreviousFrames += distance.Value;
            }
            // The oldest frames are dropped until the window covers at most 0.2 seconds; for
            // example three 0.05 second frames each moving 0.05 give 0.15 / 0.15 = 1.0, which is
            // enough to start a shake.
            while (previousDistances.Count > 0 && totalTimeInPreviousFrames > SECONDS_SPAN_TO_CHECK_FOR_CHANGED_DIRECTION)
            {
                totalTimeInPreviousFrames -= previousDistances[0].Key;
                totalMovementInPreviousFrames -= previousDistances[0].Value;
                previousDistances.RemoveAt(0);
            }
            float speedInPreviousFrames = totalMovementInPreviousFrames / totalTimeInPreviousFrames;

            if (!IsShaking && timeSinceChangedDirection <= MAX_SHAKE_TIME_SECONDS && speedInPreviousFrames >= MIN_SHAKE_SPEED)
            {
                IsShaking = true;
                ShakeStart = timeNow;
                ShakeDuration = deltaTimeSinceLastUpdate;
                ShakeDelta = moveDeltaInCurrentFrame;
                OnShakeStarted = true;
            }
            else if (IsShaking &&
                (timeSinceChangedDirection > MAX_SHAKE_TIME_SECONDS && speedInPreviousFrames < MIN_SHAKE_SPEED)
                )
            {
                // Ending needs both a reversal older than 0.4 seconds and a speed under 0.75;
                // either condition alone keeps the shake running.
                IsShaking = false;
                ShakeStart = -1f;
                ShakeDuration = -1f;
                ShakeDelta = Vector3.zero;
                OnShakeEnded = true;
            }
            else if (IsShaking)
            {
                ShakeDuration += deltaTimeSinceLastUpdate;
                // When this update found a reversal, previousMovements was just cleared, so the
                // raw movement is used. Otherwise the previous update's entry is still present,
                // because pruning never removes the entry just added.
                if (timeChangedDirection == timeNow)
                {
                    ShakeDelta = moveDeltaInCurrentFrame;
                }
                else
                {
                    ShakeDelta = moveDeltaInCurrentFrame - previousMovements[previousMovements.Count - 1].Value;
                }
            }

            previousMovements.Add(new KeyValuePair<float, Vector3>(timeNow, moveDeltaInCurrentFrame));

            // Entries older than 0.2 seconds are pruned after the add, so the newest entry always
            // survives.
            while (previousMovements.Count > 0 && (timeNow - previousMovements[0].Key) > SECONDS_SPAN_TO_CHECK_FOR_CHANGED_DIRECTION)
            {
                previousMovements.RemoveAt(0);
            }

            lastFramePosition = positionAndForward.Position;
        }
        #endregion

        protected abstract Vector3 FlattenIrrelevantAxes(Vector3 vector3);
    }
}
