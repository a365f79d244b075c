/*
 * Runs a world-space entry point for one challenge. Awake gets its services from the global
 * service locator, wires the button, indexes the serialized labels by state, subscribes to
 * new-challenge notifications, picks a label and registers with ChallengeEntranceService. Each
 * frame Update rewrites the visible label's text from the SnackParty progression data. A click or
 * ForceActivate asks the focus camera service to select this entrance and sets the desired level
 * manager to the type named by requestedChallenge. OnDestroy removes the subscription, the
 * listener and the registration that Awake added.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class ChallengeEntranceBehaviour : BillboardBehaviour, IChallengeEntrance
    {
        /// <summary>
        /// Holds a type name, not a type; LoadType turns it into the Type used for registration and
        /// for DesiredLevelManager, and the filter limits the choice to ILevelManager implementers.
        /// </summary>
        [SerializeField][TypeFilter(typeof(ILevelManager))] protected string requestedChallenge;

        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string audioEvent = "GLOBAL/UI/BUTTON_PRESS";
        
        [SerializeField] private Button selectLevelButton;
        [SerializeField] private Canvas canvas;
        [SerializeField] private List<ChallengeLabel> labelCollectionData = new List<ChallengeLabel>();
        
        [Serializable]
        private class ChallengeLabel
        {
            [SerializeField] private LabelState labelState;
            [SerializeField] private GameObject labelRoot;
            [SerializeField] private TMP_Text labelDynamicValue;
            public LabelState LabelState => labelState;
            public GameObject LabelRoot => labelRoot;
            public TMP_Text LabelDynamicValue => labelDynamicValue;
        }
        
        /// <summary>
        /// Each serialized ChallengeLabel names the state it shows, and RefreshState keeps exactly
        /// the matching label root active.
        /// </summary>
        private enum LabelState { NewLevels, Levels, Stars, Time }
        
        /// <summary>
        /// Filled once in Awake from labelCollectionData and keyed by LabelState, so two entries
        /// with the same state make Dictionary.Add throw.
        /// </summary>
        private Dictionary<LabelState, ChallengeLabel> labels = new Dictionary<LabelState, ChallengeLabel>();
        private GlobalEvents globalEvents;
        private LevelManagerProviderService levelManagerProviderService;
        private PlayerProgressionService playerProgressionService;
        private FocusCameraHelperService focusCameraHelperService;
        private ChallengeEntranceService challengeEntranceService;
        private LabelState currentState;
        /// <summary>
        /// Stays null until assigned from outside (ChallengeEntranceUISpawner assigns it after
        /// instantiation, which is after Awake has run), so GetFocusedTarget has to handle null.
        /// </summary>
        public MeshRenderer Renderer { get; set; }
        protected override void Awake()
        {
            base.Awake();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>(null, true, true);
            levelManagerProviderService= GlobalServiceLocator.Instance.Get<LevelManagerProviderService>(null, true, true);
            playerProgressionService=GlobalServiceLocator.Instance.Get<PlayerProgressionService>(null, true, true);
            focusCameraHelperService= GlobalServiceLocator.Instance.Get<FocusCameraHelperService>(null, true, true);
            challengeEntranceService = GlobalServiceLocator.Instance.Get<ChallengeEntranceService>(null, true, true);
            selectLevelButton.onClick.AddListener(OnClickEvent);

            foreach (ChallengeLabel label in labelCollectionData)
            {
                labels.Add(label.LabelState, label);
            }
            
            playerProgressionService.NewSnackPartyChallengesEvent += OnNewSnackPartyChallengesEvent;
            // The label state is chosen before registering, so the entrance already shows the
            // right label when the service first sees it.
            RefreshState();
            // The key is the resolved challenge type, and OnDestroy unregisters with the same key.
            challengeEntranceService.RegisterEntrance(this, requestedChallenge.LoadType());
        }

        /// <summary>
        /// Does the same as a button click but hides the canvas first and plays no sound.
        /// </summary>
        public void ForceActivate()
        {
            Hide();
            OnDoActivate();
        }

        public CameraFocusHelper.FocusTarget GetFocusedTarget()
        {
            if (Renderer == null)
            {
                return null;
            }
            // The focus target takes every MeshFilter and SkinnedMeshRenderer under the renderer's
            // object, including the renderer's own object.
            return new CameraFocusHelper.FocusTarget(Renderer.GetComponentsInChildren<MeshFilter>(), 
                Renderer.GetComponentsInChildren<SkinnedMeshRenderer>(), 0f);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            playerProgressionService.NewSnackPartyChallengesEvent -= OnNewSnackPartyChallengesEvent;
            selectLevelButton.onClick.RemoveListener(OnClickEvent);
            challengeEntranceService.UnregisterEntrance(this, requestedChallenge.LoadType());
        }
        
        public void Show()
        {
            if (canvas != null)
            {
                canvas.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (canvas != null)
            {
                canvas.gameObject.SetActive(false);
            }
        }

        protected void Update()
        {
            // labelCollectionData needs an entry for every state RefreshState can choose, because
            // the dictionary indexer throws on a missing key.
            labels[currentState].LabelDynamicValue.text = GetValue(currentState);
        }
        
        private void OnNewSnackPartyChallengesEvent()
        {
            RefreshState();
        }

        /// <summary>
        /// Only the label for the current state gets a value. NewLevels falls through to the
        /// default branch and gets the levels ratio, so 3 completed of 10 available gives "3/10".
        /// </summary>
        private string GetValue(LabelState currentState)
        {
            switch (currentState)
            {
                case LabelState.Levels:
                default:
                    return playerProgressionService.SnackParty.CompletedLevels+"/"+playerProgressionService.SnackParty.AvailableLevels;
                case LabelState.Stars:
                    return playerProgressionService.SnackParty.EarnedStars+"/"+playerProgressionService.SnackParty.AvailableStars;
                case LabelState.Time:
                    return playerProgressionService.SnackParty.FormattedTimeLeft;
            }
        }

        /// <summary>
        /// The checks run in priority order: all stars earned shows Time, otherwise all levels
        /// completed shows Stars, otherwise any attempt shows Levels, otherwise NewLevels. For
        /// example, 5/5 levels with 9/15 stars shows Stars. It runs in Awake and on every
        /// new-challenge event.
        /// </summary>
        private void RefreshState()
        {
            if (playerProgressionService.SnackParty.EarnedStars == playerProgressionService.SnackParty.AvailableStars)
            {
                currentState = LabelState.Time;
            }
            else if (playerProgressionService.SnackParty.CompletedLevels == playerProgressionService.SnackParty.AvailableLevels)
            {
                currentState = LabelState.Stars;
            }
            else if (playerProgressionService.SnackParty.AttemptedLevels > 0 )
            {
                currentState = LabelState.Levels;
            }
            else
            {
                currentState = LabelState.NewLevels;
            }

            foreach (KeyValuePair<LabelState,ChallengeLabel> label in labels)
            {
                ChallengeLabel challengeLabel = label.Value;
                challengeLabel.LabelRoot.SetActive(challengeLabel.LabelState == currentState);
            }
        }
        
        private void OnClickEvent()
        {
            OnDoActivate();
            // The sound is raised after activation, through the global event bus, with this object
            // as the source.
            globalEvents.Invoke(new AudioEvent("PLAY", audioEvent, gameObject, null, 1f, null));
        }

        private void OnDoActivate()
        {
            focusCameraHelperService.SelectChallengeEntrance(this);
            levelManagerProviderService.DesiredLevelManager = requestedChallenge.LoadType();
        }
    }
}
