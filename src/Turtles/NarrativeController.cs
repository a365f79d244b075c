/*
 * Drives one narrative screen: it rebuilds the screen's content from a NarrativeData asset, binds
 * timeline tracks to objects, and reports when the player continues. LoadNarrativeData spawns each
 * behaviour prefab under a scene object found by GUID in the serialized hierarchy and restores the
 * prefab's state from JSON. It then resolves every director binding, either through those spawned
 * instances or through the hierarchy. SampleFirstFrame and StartNarrative then evaluate and play
 * the director. The continue button or Escape sets NarrativeFinished, which NarrativeService polls
 * before tearing the screen down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Turtles
{
    public class NarrativeController : MonoBehaviour
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))]
        private string audioEvent = "GLOBAL/UI/BUTTON_PRESS";

        /// <summary>
        /// Set only in OnClickedContinue and never reset, so a controller reports completion once
        /// for its lifetime.
        /// </summary>
        public bool NarrativeFinished { get; private set; }

        [SerializeField]
        private NarrativeHierarchySerializer narrativeHierarchySerializer;

        [SerializeField]
        private PlayableDirector playableDirector;

        [SerializeField]
        private Button continueButton;

        [SerializeField]
        private VerticalLayoutGroup verticalLayoutGroup;

        private GlobalEvents globalEvents;

        public void Awake()
        {
            // Paired with the RemoveListener in OnDestroy.
            continueButton.onClick.AddListener(OnClickedContinue);
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
        }

        public void Start()
        {
            // Forces the layout group to compute its child sizes now instead of waiting for the
            // next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(verticalLayoutGroup.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Seeks to time zero and evaluates without playing, so bound objects show their
        /// first-frame state while interactors start up.
        /// </summary>
        public void SampleFirstFrame()
        {
            playableDirector.time = 0;
            playableDirector.Evaluate();
        }

        private void Update()
        {
            // Escape takes the same path as the button, so each press also plays the sound and
            // sends the close event again.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickedContinue();
            }
        }

        public void OnDestroy()
        {
            continueButton.onClick.RemoveListener(OnClickedContinue);
        }

        /// <summary>
        /// Must run before SampleFirstFrame and StartNarrative, because it assigns the playable
        /// asset and bindings they use. An entry whose parent GUID is not in the hierarchy is
        /// skipped with an error, and any binding that refers to that entry fails later.
        /// </summary>
        public void LoadNarrativeData(NarrativeData narrativeData, Func<GameObject, Guid, GameObject> SpawnedInstanceCallback = null)
        {
            var rawGuidToInstanceMap = new Dictionary<Guid, NarrativeAbstractBehaviour>();
            foreach (var data in narrativeData.NarrativeBehaviourDataCollection)
            {
                // Only the serialized scene hierarchy is searched, so a parent can never be
                // another spawned prefab instance.
                var instanceToParentTo = TryGetCorrespondingObject(data.GuidOfRuntimeParent);
                if (instanceToParentTo != null)
                {
                    var spawnedPrefabInstance = Instantiate(data.Prefab, instanceToParentTo.transform);
                    if (SpawnedInstanceCallback != null)
                    {
                        // The callback may return a replacement object, and that object must carry
                        // a NarrativeAbstractBehaviour because the component is read next.
                        spawnedPrefabInstance = SpawnedInstanceCallback?.Invoke(spawnedPrefabInstance, data.GuidOfRuntimeParent);
                    }
                    var behaviour = spawnedPrefabInstance.GetComponent<NarrativeAbstractBehaviour>();
                    behaviour.CustomizableData.FromJson(data.Json);
                    // Dictionary.Add throws if two entries share a DataGuid, which stops the rest
                    // of the load.
                    rawGuidToInstanceMap.Add(data.DataGuid, behaviour);
                }
                else
                {
                    Debug.LogError($"NarrativeController >>> Could not instantiate {data.Prefab} due to incorrect Guid");
                }

            }

            // The director is found among the children here, while SampleFirstFrame and
            // StartNarrative use the serialized field, so both must refer to the same director.
            var director = GetComponentInChildren<PlayableDirector>();
            director.playableAsset = narrativeData.PlayableAsset;
            foreach (var binding in narrativeData.NarrativeDirectorBindingData)
            {
                // A null result, meaning the GUID was not found, is logged. A composed GUID whose
                // first half is missing from the map throws KeyNotFoundException instead.
                var objectValue = binding.GetORuntimeValueObject(this, rawGuidToInstanceMap);
                if (objectValue != null)
                {
                    director.SetGenericBinding(binding.BindingKey, objectValue);
                }
                else
                {
                    Debug.LogError($"NarrativeController >>> Corrupted value for binding: {binding.BindingKey}", binding.BindingKey);
                }
            }

            // In edit mode the rebuild runs at once. In play mode it is deferred one frame through
            // the coroutine service, started under this controller's context.
            if (!Application.isPlaying)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(verticalLayoutGroup.GetComponent<RectTransform>());
            }
            else
            {
                var coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();

                coroutineService.StartCoroutine(WaitAFrameRoutine(() => LayoutRebuilder.ForceRebuildLayoutImmediate(verticalLayoutGroup.GetComponent<RectTransform>())), this, "Wait a frame");
            }
        }

        private IEnumerator WaitAFrameRoutine(Action action)
        {
            yield return null;
            action?.Invoke();
        }

        public void StartNarrative()
        {
            playableDirector.Play();
        }

        /// <summary>
        /// Linear search where the first match wins; it returns null when no entry has this GUID.
        /// Each comparison parses that entry's stored string again.
        /// </summary>
        public GameObject TryGetCorrespondingObject(Guid guid)
        {
            var serializedHierarchyCount = narrativeHierarchySerializer.SerializedHierarchy.Count;
            for (int i = 0; i < serializedHierarchyCount; i++)
            {
                if (narrativeHierarchySerializer.SerializedHierarchy[i].Guid == guid)
                {
                    return narrativeHierarchySerializer.SerializedHierarchy[i].GameObj;
                }
            }
            return null;
        }

        private void OnClickedContinue()
        {
            // This is the only place the flag is set, and it is what ends the NarrativeService
            // wait loop.
            NarrativeFinished = true;

            globalEvents.Invoke(new AudioEvent("PLAY", audioEvent, null, gameObject));
            globalEvents.Invoke(new CloseBlackScreenEvent());
        }
    }
}
