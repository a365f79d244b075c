/*
 * Runs one level. Start resets level state, respawns the player and hands the subclass narrative
 * to NarrativeService, while Stop reverses this and clears the narrative. A level timer, driven by
 * UnityCallbackService's update event, counts up only while enabled and fires time-up once when
 * LevelDuration is reached. Scene elements registered through RegisterResettableSceneElement are
 * reset on each ResetLevelData call and dropped on Start and Stop. Subclasses supply the
 * narrative, player actor type and duration, and may hook OnStart, OnStop and OnResetLevelData.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public abstract class BaseLevelManager : ILevelManager
    {
        protected abstract NarrativeWrapper NarrativeWrapper { get; set; }
        public abstract string PlayerActorType { get; }
        public event Action TimeIsUpEvent;
        public event Action LevelManagerStoppedRunningEvent;
        public event Action LevelManagerStartedRunningEvent;

        UnityCallbackService unityCallbackService;
        NarrativeService narrativeService;
        PlayerService playerService;
        GlobalEvents globalEvents;
        protected abstract float LevelDuration { get; }

        public float LevelTimePassed { get; private set; }

        public bool IsRunning { get; private set; }
        bool isCountingLevelTime;
        
        List<IResettableSceneElement> resettables = new List<IResettableSceneElement>();

        /// <summary>
        /// The update subscription made here lasts until Dispose; levelManagerProviderService is
        /// accepted but not kept.
        /// </summary>
        public BaseLevelManager(UnityCallbackService unityCallbackService, PlayerService playerService,LevelManagerProviderService levelManagerProviderService,NarrativeService narrativeService, GlobalEvents globalEvents)
        {
            this.unityCallbackService = unityCallbackService;
            this.narrativeService = narrativeService;
            this.playerService = playerService;
            this.globalEvents = globalEvents;
            unityCallbackService.UpdateEvent += OnUpdateEvent;
        }

        public Vector3 WorldToScreenSpaceWithPlayerCamera(Vector3 position)
        {
            return playerService.PlayerActor.GetExecutor<GyroCameraExecutor>().WorldToScreenPoint(position);
        }

        /// <summary>
        /// Unsubscribes from updates before Stop, so no later frame advances the timer.
        /// </summary>
        public void Dispose()
        {
            unityCallbackService.UpdateEvent -= OnUpdateEvent;
            Stop();
        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnStop()
        {
            
        }

        protected virtual void OnResetLevelData()
        {
            narrativeService.SetNarrative(NarrativeWrapper);
        }

        /// <summary>
        /// Clearing resettables before ResetLevelData means nothing registered earlier is reset
        /// here; only elements registered after Start take part in later resets.
        /// </summary>
        public void Start()
        {
            IsRunning = true;
            resettables.Clear();
            ResetLevelData();
            OnStart();
            narrativeService.SetNarrative(NarrativeWrapper);
            LevelManagerStartedRunningEvent?.Invoke();
        }

        public void Stop()
        {
            // OnStop runs while IsRunning is still true; the stopped event fires last, after the
            // narrative has been cleared.
            OnStop();
            resettables.Clear();
            IsRunning = false;
            isCountingLevelTime = false;
            narrativeService.SetNarrative(null);
            LevelManagerStoppedRunningEvent?.Invoke();
        }

        /// <summary>
        /// Restarts the timer from zero, unlike ResumeCountingTime, which keeps LevelTimePassed.
        /// </summary>
        public void StartCountingTime()
        {
            isCountingLevelTime = true;
            LevelTimePassed = 0;
        }

        public void ResumeCountingTime()
        {
            isCountingLevelTime = true;
        }

        public void PauseCountingTime()
        {
            isCountingLevelTime = false;
        }

        public virtual void ResetLevelData()
        {

            OnResetLevelData();
            LevelTimePassed = 0;
            // Without a player actor type, only a warning is logged and the player is not
            // respawned.
            if(string.IsNullOrEmpty(PlayerActorType))
            {
                Debug.LogWarning("This levelmanager has no player type: " + GetType());
            }
            else
            {
                playerService.RespawnPlayer();
            }

            foreach (IResettableSceneElement resettable in resettables)
            {
                resettable.Reset();
            }
        }

        protected virtual void ImminentTimeUpCallback() { }

        /// <summary>
        /// Counting stops before the callbacks run, so time-up fires once per counting run.
        /// Example: with LevelDuration 60, LevelTimePassed 59.99 and a 0.02 s frame, the total
        /// becomes 60.01. That fires ImminentTimeUpCallback, TimeIsUpEvent and LevelTimeUpEvent in
        /// that order and leaves 60.01 stored.
        /// </summary>
        void OnUpdateEvent()
        {
            if (isCountingLevelTime)
            {
                LevelTimePassed += Time.deltaTime;
                if (LevelTimePassed >= LevelDuration)
                {
                    isCountingLevelTime = false;
                    ImminentTimeUpCallback();
                    TimeIsUpEvent?.Invoke();
                    globalEvents.Invoke(new LevelTimeUpEvent());
                }
            }
        }

        public void RegisterResettableSceneElement(IResettableSceneElement challengeActorSpawner)
        {
            resettables.Add(challengeActorSpawner);
        }
    }
}
