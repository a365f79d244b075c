/*
 * Places one purchasable item at a named hangout spot and keeps it in step with
 * CustomizableHangoutService, which holds unlock state and the equipped item identifier per
 * location. In play mode Awake registers with the service and builds four world-space badges.
 * Initialize then reconciles the inspector values with the stored state and swaps in the stored
 * item, and MakeAvailable later turns on the badges and tapping. Swaps run through a coroutine
 * that waits on the holder Animator before replacing the instance and raising SwappedMemorabilia.
 * In edit mode Update keeps the equipped instance parented and centred under the holder and
 * removes stray children.
 */
using Telrotra.Utils;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Turtles
{
	[ExecuteInEditMode]
	public class HangoutCustomizable : MonoBehaviour, ITappable
	{
		/// <summary>
		/// Raised at the end of each SetMemorabilia call that does not return early, carrying the
		/// item now held in equipedMemorabilia.
		/// </summary>
		public event Action<HangoutCustomizable, HangoutMemorabilia> SwappedMemorabilia;

		[SerializeField]
		[ConstantTag(typeof(string), typeof(HangoutCustomizableLocations))]
		private string location;
		/// <summary>
		/// Holds either a prefab asset, whose scene is not valid, or the live instance under
		/// memorabiliaHolder; the code tells them apart with gameObject.scene.IsValid() and only
		/// ever destroys instances.
		/// </summary>
		[SerializeField]
		private HangoutMemorabilia equipedMemorabilia;
		[SerializeField]
		private Transform memorabiliaHolder;
		[SerializeField]
		private Transform wrappingHolder;
		[SerializeField]
		private bool unlocked;
		[SerializeField]
		private bool comingSoon;

		[SerializeField]
		private Transform wrapperUI;
		[SerializeField]
		private Transform coinPivot;
		[SerializeField]
		private Transform keyPivot;
		[SerializeField]
		private Transform lockPivot;
		[SerializeField]
		private Transform ComingSoonPivot;

		/// <summary>
		/// Rate per second of the highlight ramp: at 4 the value climbs from 0 to 1 in 0.25 s and
		/// falls back in another 0.25 s.
		/// </summary>
		[SerializeField]
		private float highlightSpeed = 4;
		[SerializeField]
		private AnimationCurve highlightCurve;

		private CustomizableHangoutService hangoutService;
		private HangoutCustomizableUI lockUI;
		private HangoutCustomizableUI coinUI;
		private HangoutCustomizableUI keyUI;
		private HangoutCustomizableUI ComingSoonUI;
		private Animator memorabiliaHolderAnimator;
		private Animator wrappingHolderAnimator;
		private SkinnedMeshRenderer wrappingMeshRenderer;
		private Coroutine changeMemorabiliaCoroutine;
		/// <summary>
		/// Kept between runs of HighlightCoroutine, so a restart mid-pulse resumes from the current
		/// ramp value instead of 0.
		/// </summary>
		private float currentHighlightTime;
		private Coroutine highlightRoutine;
		/// <summary>
		/// False until MakeAvailable; while false, Tap does nothing and RefreshUI hides the lock,
		/// coin and key badges.
		/// </summary>
		private bool groupUnlocked;

		/// <summary>
		/// Hashed once so the Animator calls do not hash the parameter names on every use.
		/// </summary>
		private static readonly int equipParameterHash = Animator.StringToHash("Equip");
		private static readonly int appearParameterHash = Animator.StringToHash("Appear");
		private static readonly int unequipParameterHash = Animator.StringToHash("Unequip");
		private static readonly int boughtParameterHash = Animator.StringToHash("Bought");
		private static readonly int unwrappedParameterHash = Animator.StringToHash("Unwrapped");
		/// <summary>
		/// Compared with IsName in the wait loops, so these must match the state names in the
		/// Animator controllers.
		/// </summary>
		private static readonly string equipEndStateName = "Equip_New_Object_End";
		private static readonly string unwrapStateName = "Unwrap";
		private static readonly int animatorLayer = 0;
		/// <summary>
		/// Shader float driven by HighlightCoroutine; materials without this property are not
		/// animated.
		/// </summary>
		private static readonly string highlightPropertyName = "_HighlightAnimOnly";

		public string Location
		{
			get { return location; }
		}

		public HangoutMemorabilia Memorabilia => equipedMemorabilia;

		public string MemorabiliaIdentifier => equipedMemorabilia != null ? equipedMemorabilia.Identifier : "";

		public bool Unlocked => unlocked;

		public bool ComingSoon => comingSoon;

		public bool GroupUnlocked => groupUnlocked;

		public MeshRenderer MeshRenderer { get; private set; }

		public SkinnedMeshRenderer WrappingMeshRenderer => wrappingMeshRenderer;

		protected void Awake()
		{
			// Edit-mode instances skip all setup, and only Update's editor path runs for them.
			if (!Application.isPlaying)
			{
				return;
			}

			// A spot with no preset item is deactivated and skips the setup below, which reads
			// equipedMemorabilia.Identifier.
			if (equipedMemorabilia == null)
			{
				Debug.LogError("Customizable: " + location + " has no pre-defined memorabilia! Deactivating object...");
				this.gameObject.SetActive(false);
				return;
			}

			// The service must be fetched before CreateWorldUI, which reads its Configuration.
			hangoutService = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
			hangoutService.AddCustomizable(this);

			memorabiliaHolderAnimator = memorabiliaHolder.GetComponent<Animator>();
			wrappingHolderAnimator = wrappingHolder.GetComponent<Animator>();
			wrappingMeshRenderer = wrappingHolder.GetComponentInChildren<SkinnedMeshRenderer>();

			// Badges are built before Initialize because SetMemorabilia, reached from there, calls
			// RefreshUI on them.
			lockUI = CreateWorldUI(lockPivot, true, false, false, false);
			coinUI = CreateWorldUI(coinPivot, false, true, false, false);
			keyUI = CreateWorldUI(keyPivot, false, false, true, false);
			ComingSoonUI = CreateWorldUI(ComingSoonPivot, false, false, false, true);

			// Overrides the serialized value, so every spot starts as coming soon until
			// MakeAvailable runs.
			comingSoon = true;

			Initialize();

			RefreshUI();
		}

		protected void OnDestroy()
		{
			// hangoutService stays null when Awake returned early, in edit mode or for a spot with
			// no preset item, so those never unregister.
			if (hangoutService != null)
			{
				hangoutService.RemoveCustomizable(this);
			}
		}

		public void MakeAvailable()
		{
			ComingSoonPivot.gameObject.SetActive(false);
			lockUI.gameObject.SetActive(true);
			coinUI.gameObject.SetActive(true);
			keyUI.gameObject.SetActive(true);
			comingSoon = false;

			// groupUnlocked is set before RefreshUI, so this refresh takes the
			// group-unlocked branch and refreshes the badges.
			groupUnlocked = true;
			RefreshUI();
		}

		protected void Update()
		{
			// Play mode needs no per-frame work here.
			if (!Application.isPlaying)
			{
				CheckForEditorMemorabiliaChanges();
			}
		}

		protected void OnDrawGizmosSelected()
		{
			// Names the object after its location and item so spots are easy to find in the
			// Hierarchy while selected in the editor.
			if (equipedMemorabilia != null)
			{
				gameObject.name = "Memorabilia: " + location + " (" + equipedMemorabilia.Name + ")";
			}
		}

		public void PurchaseMemorabilia(HangoutMemorabilia memorabilia)
		{
			//Analytics Code
			Dictionary<string, string> data = new Dictionary<string, string>
			{
				{ "ItemName", memorabilia.Name }
			};

			Analytics.TrackAction("ItemPurchased", data);
			//End Analytics Code

			if (changeMemorabiliaCoroutine != null)
			{
				StopCoroutine(changeMemorabiliaCoroutine);
			}

			changeMemorabiliaCoroutine = StartCoroutine(ChangeMemorabiliaCoroutine(memorabilia, boughtNew: true));
		}

		public void ChangeMemorabilia(HangoutMemorabilia memorabilia)
		{
			if (changeMemorabiliaCoroutine != null)
			{
				StopCoroutine(changeMemorabiliaCoroutine);
			}

			changeMemorabiliaCoroutine = StartCoroutine(ChangeMemorabiliaCoroutine(memorabilia));
		}

		public void SetMemorabilia(HangoutMemorabilia memorabilia)
		{
			// Same identifier on a scene instance means the item is already equipped, so nothing
			// is destroyed, spawned or raised.
			if (equipedMemorabilia != null && memorabilia != null && equipedMemorabilia.gameObject.scene.IsValid() && equipedMemorabilia.Identifier == memorabilia.Identifier)
			{
				return;
			}
			// A prefab asset reference is left alone; only a scene instance is destroyed.
			if (equipedMemorabilia != null)
			{
				if (equipedMemorabilia.gameObject.scene.IsValid())
				{
					DestroyGameobject(equipedMemorabilia.gameObject);
				}
			}

			if (memorabilia != null)
			{
				equipedMemorabilia = Object.Instantiate(memorabilia);
				// The fresh instance sits at the scene root, so its lossy scale equals the
				// prefab's root scale. SetParent changes the local scale to keep world scale, and
				// writing the saved value back makes the item scale with the holder. For example,
				// prefab scale 1 under a holder scaled 2 ends at local 1 and world 2.
				var lossyScale = equipedMemorabilia.transform.lossyScale;
				equipedMemorabilia.transform.SetParent(memorabiliaHolder);
				equipedMemorabilia.transform.localPosition = Vector3.zero;
				equipedMemorabilia.transform.localRotation = Quaternion.identity;
				equipedMemorabilia.transform.localScale = lossyScale;

				// HighlightCoroutine and GetFocusedTargetData read this renderer.
				MeshRenderer = equipedMemorabilia.GetComponentInChildren<MeshRenderer>();
			}

			RefreshUI();
			SwappedMemorabilia?.Invoke(this, equipedMemorabilia);
		}

		public void Unlock()
		{
			// The wrapping is destroyed only once UnwrapCoroutine sees the Unwrap state finish, so
			// it stays visible during the animation.
			unlocked = true;
			StartCoroutine(UnwrapCoroutine());
			memorabiliaHolderAnimator.SetBool(unwrappedParameterHash, unlocked);
		}

		public void Tap(Vector3 tappedPoint, Collider collider)
		{
			// The point and collider are ignored, so OnTappedBubble can pass empty values.
			if (groupUnlocked)
			{
				hangoutService.OnSelectedCustomizable(this);
			}
		}

		public void ViewEnter()
		{
			// Coming-soon spots get neither the Appear trigger nor the highlight pulse.
			if (!comingSoon)
			{
				memorabiliaHolderAnimator.SetTrigger(appearParameterHash);
				if (highlightRoutine != null)
				{
					StopCoroutine(highlightRoutine);
				}
				highlightRoutine = StartCoroutine(HighlightCoroutine());
			}
		}

		public void ViewExit()
		{

		}

		public CameraFocusHelper.FocusTarget GetFocusedTargetData()
		{
			// Falls back to the wrapping mesh when no item renderer exists, and to the item itself
			// once ToggleWrappingOff has destroyed the wrapping.
			var focusedObject = MeshRenderer != null ? MeshRenderer.gameObject : WrappingMeshRenderer != null ? WrappingMeshRenderer.gameObject : equipedMemorabilia.gameObject;

			MeshFilter[] meshFilters;
			SkinnedMeshRenderer[] skinnedMeshRenderers;

			//this is to solve the problem of having a parent object contain all it's pieces with children, but the children not being in the camaera focus bounds box
			//(leading to camera getting closer than the size of the arms that are on the sides of the item)
			if (equipedMemorabilia.CameraFocusIgnoresChildren)
			{
				meshFilters = focusedObject.GetComponents<MeshFilter>();
				skinnedMeshRenderers = focusedObject.GetComponents<SkinnedMeshRenderer>();

			}
			else
			{
				meshFilters = focusedObject.GetComponentsInChildren<MeshFilter>();
				skinnedMeshRenderers = focusedObject.GetComponentsInChildren<SkinnedMeshRenderer>();

			}

			// The zoom offset always comes from the equipped item, whichever object supplied the
			// meshes.
			return new CameraFocusHelper.FocusTarget(meshFilters, skinnedMeshRenderers, equipedMemorabilia.ExtraVerticalRotationZoomOffset);
		}

		private void Initialize()
		{
			// The inspector's unlocked flag can only add an unlock to the service. Otherwise the
			// stored value wins, so a spot unlocked in saved state stays unlocked even when the
			// flag is unchecked.
			var wasUnlocked = hangoutService.IsUnlocked(location);
			if (unlocked && !wasUnlocked)
			{
				hangoutService.UnlockCustomizable(location);
			}
			else
			{
				unlocked = wasUnlocked;
			}

			if (unlocked)
			{
				// An already unlocked spot loses its wrapping at once, with no unwrap animation.
				ToggleWrappingOff();
			}

			if (hangoutService.GetDefaultMemorabilia(location) == null)
			{
				hangoutService.SetDefaultMemorabilia(location, equipedMemorabilia.Identifier);
			}

			var storedIdentifier = hangoutService.EquipedMemorabilia(location);
			if (storedIdentifier == null)
			{
				// On first use the preset identifier goes to the service. storedIdentifier stays
				// null, so the check below sees no mismatch on that run.
				hangoutService.PurchaseMemorabiliaAndSet(location, equipedMemorabilia.Identifier);
			}

			// Runs first so equipedMemorabilia points at an instance already under the holder when
			// the scene has one.
			SolveChildObjects();
			memorabiliaHolderAnimator.SetBool(unwrappedParameterHash, unlocked);
			// The service picks a replacement when the spot is locked, when the stored item
			// differs, or when equipedMemorabilia is still a prefab asset. Since && binds tighter
			// than ||, a stored "b" against a preset "a" triggers the swap, while a null stored
			// value does not.
			if (!unlocked || storedIdentifier != null && storedIdentifier != equipedMemorabilia.Identifier || equipedMemorabilia == null || !equipedMemorabilia.gameObject.scene.IsValid())
			{
				SetMemorabilia(hangoutService.RequestEquipedMemorabilia(this));
			}

			if (equipedMemorabilia != null)
			{
				MeshRenderer = equipedMemorabilia.GetComponentInChildren<MeshRenderer>();
			}
		}

		/// <summary>
		/// In edit mode a prefab asset dragged into the field is instantiated through
		/// SetMemorabilia; a scene instance is pulled back under the holder at zero local position
		/// and rotation.
		/// </summary>
		private void CheckForEditorMemorabiliaChanges()
		{
			SolveChildObjects();
			if (equipedMemorabilia != null)
			{
				if (equipedMemorabilia.gameObject.scene.IsValid() == false)
				{
					SetMemorabilia(equipedMemorabilia);
					return;
				}

				if (equipedMemorabilia.transform.parent != memorabiliaHolder)
				{
					equipedMemorabilia.transform.SetParent(memorabiliaHolder);
				}
				equipedMemorabilia.transform.localPosition = Vector3.zero;
				equipedMemorabilia.transform.localRotation = Quaternion.identity;
			}
		}

		//keep it at scene so it doesn't spawn on build time/gameplay time
		private void SolveChildObjects()
		{
			// Destroys every direct child other than wrapperUI, memorabiliaHolder and
			// wrappingHolder; Initialize calls this in play mode too.
			foreach (Transform go in transform)
			{
				if (go != wrapperUI && go != memorabiliaHolder && go != wrappingHolder)
				{
					Debug.Log(go.name + "   " + wrappingHolder.name);
					DestroyGameobject(go.gameObject);
				}
			}

			SolveMemorabiliaHolderChildObjects();
		}

		private void SolveMemorabiliaHolderChildObjects()
		{
			var childObjects = new List<Transform>();
			foreach (Transform go in memorabiliaHolder)
			{
				//if it has a particle, it means its a helper particle, do not count as a child object
				if (go.GetComponent<ParticleSystem>() == null)
				{
					childObjects.Add(go);
				}
			}

			// With one real child, it is kept if it is the equipped instance and adopted if it
			// carries the equipped identifier or nothing is equipped; otherwise it is destroyed.
			if (childObjects.Count == 1)
			{
				if (equipedMemorabilia != null)
				{
					if (equipedMemorabilia.gameObject.scene.IsValid() == true && equipedMemorabilia.transform.parent == memorabiliaHolder)
					{
						return;
					}
				}
				HangoutMemorabilia memorabilia = memorabiliaHolder.GetComponentInChildren<HangoutMemorabilia>();

				if (memorabilia != null)
				{
					if (equipedMemorabilia == null || memorabilia.Identifier == equipedMemorabilia.Identifier)
					{
						equipedMemorabilia = memorabilia;
						return;
					}
				}
				DestroyGameobject(childObjects[0].gameObject);
			}
			else if (childObjects.Count > 1)
			{
				HangoutMemorabilia[] memorabilias = memorabiliaHolder.GetComponentsInChildren<HangoutMemorabilia>();
				if (memorabilias != null)
				{
					// Keeps the last item whose identifier differs from the one equipped at that
					// step and destroys the others. For example, with nothing equipped and
					// children A then B of different identifiers, A is adopted, then B differs, so
					// A is destroyed and B adopted.
					if (memorabilias.Length == childObjects.Count) //If we dont find a memorabilia for each child speak about other situation
					{
						for (int i = 0; i < memorabilias.Length; i++)
						{
							if (memorabilias[i] != null)
							{
								if (equipedMemorabilia == null || memorabilias[i].Identifier != equipedMemorabilia.Identifier)
								{
									if (equipedMemorabilia != null)
									{
										DestroyGameobject(equipedMemorabilia.gameObject);
									}
									equipedMemorabilia = memorabilias[i];
								}
								else
								{
									DestroyGameobject(memorabilias[i].gameObject);
								}
							}
						}

						return;
					}
				}

				// Reached when the child and item counts differ; nothing is destroyed in that
				// case.
				Debug.LogError("[HANGOUT] HangoutCustomizable \"" + location + "\" has multiple non-memorabilia children in it's memorabilia holder, this is not allowed.", this.gameObject);
			}
		}

		private IEnumerator ChangeMemorabiliaCoroutine(HangoutMemorabilia memorabilia, bool boughtNew = false)
		{
			// waiting for the animation to play
			if (!memorabiliaHolderAnimator.GetCurrentAnimatorStateInfo(animatorLayer).IsName(equipEndStateName))
			{
				memorabiliaHolderAnimator.SetTrigger(unequipParameterHash);
			}

			var unequipAnimCompleted = false;
			//Or while it is NOT fully completed
			while (!unequipAnimCompleted)
			{
				if (memorabiliaHolderAnimator.GetCurrentAnimatorStateInfo(animatorLayer).IsName(equipEndStateName))
				{
					//check for the condition that the animation is over.
					if (memorabiliaHolderAnimator.GetCurrentAnimatorStateInfo(animatorLayer).normalizedTime >= 0.98f)
					{
						unequipAnimCompleted = true;
					}
				}
				yield return null;
			}

			SetMemorabilia(memorabilia);

			if (boughtNew)
			{
				memorabiliaHolderAnimator.SetTrigger(boughtParameterHash);
			}
			else
			{
				memorabiliaHolderAnimator.SetTrigger(equipParameterHash);
			}

			// Cleared so a later call does not try to stop a coroutine that has finished.
			changeMemorabiliaCoroutine = null;
		}

		private void DestroyGameobject(GameObject gameObject)
		{
			// Destroy is deferred to the end of the frame and is for play mode; edit mode needs
			// DestroyImmediate.
			if (Application.isPlaying)
			{
				Destroy(gameObject);
			}
			else
			{
				DestroyImmediate(gameObject);
			}
		}

		private IEnumerator HighlightCoroutine()
		{
			if (wrappingHolderAnimator != null)
			{
				wrappingHolderAnimator.SetBool("IsAppearing", true);
				wrappingHolderAnimator.SetTrigger("Appear");
			}

			// Locked spots pulse the wrapping material and unlocked ones the item's. Reading
			// Renderer.material gives that renderer its own material instance, so objects sharing
			// the asset are not affected.
			Material memorabiliaMaterial = unlocked ? MeshRenderer.material : wrappingMeshRenderer.material;
			if (memorabiliaMaterial != null && memorabiliaMaterial.HasProperty(highlightPropertyName))
			{
				while (currentHighlightTime < 1)
				{
					// Clamp01 stops overshoot at the ends; for example 0.9 plus a 0.2 step gives
					// 1, which ends the climb.
					currentHighlightTime = Mathf.Clamp01(currentHighlightTime + Time.deltaTime * highlightSpeed);
					memorabiliaMaterial.SetFloat(highlightPropertyName, highlightCurve.Evaluate(currentHighlightTime));
					yield return null;
				}

				while (currentHighlightTime > 0)
				{
					currentHighlightTime = Mathf.Clamp01(currentHighlightTime - Time.deltaTime * highlightSpeed);
					memorabiliaMaterial.SetFloat(highlightPropertyName, highlightCurve.Evaluate(currentHighlightTime));
					yield return null;
				}
			}

			// Skipped once the wrapping has been removed.
			if (wrappingHolderAnimator != null)
			{
				wrappingHolderAnimator.SetBool("IsAppearing", false);
			}
		}

		private IEnumerator UnwrapCoroutine()
		{
			// The wait loop ends only after the wrapping animator enters Unwrap and reaches 98% of
			// it.
			wrappingHolderAnimator.SetBool(unwrappedParameterHash, unlocked);

			// ensure that the "Unwrap" animation starts playing
			bool unwrapped = false;
			//Or while it is NOT fully completed
			while (!unwrapped)
			{
				if (wrappingHolderAnimator.GetCurrentAnimatorStateInfo(animatorLayer).IsName(unwrapStateName))
				{
					//check for the condition that the animation is over. 
					if (wrappingHolderAnimator.GetCurrentAnimatorStateInfo(animatorLayer).normalizedTime >= 0.98f)
					{
						unwrapped = true;
					}
				}
				yield return null;
			}

			ToggleWrappingOff();
		}

		private void ToggleWrappingOff()
		{
			// References are cleared before the holder is destroyed, so HighlightCoroutine and
			// GetFocusedTargetData fall back to the item.
			wrappingHolderAnimator = null;
			wrappingMeshRenderer = null;
			DestroyGameobject(wrappingHolder.gameObject);
		}

		private void RefreshUI()
		{
			// Badges stay hidden until the group is unlocked; after that, each badge works out its
			// own state.
			if (!groupUnlocked)
			{
				lockUI.gameObject.SetActive(false);
				coinUI.gameObject.SetActive(false);
				keyUI.gameObject.SetActive(false);
				return;
			}

			lockUI?.Refresh();
			coinUI?.Refresh();
			keyUI?.Refresh();
		}

		private HangoutCustomizableUI CreateWorldUI(Transform pivot, bool isLock, bool isCoin, bool isKey, bool isComingSoon)
		{
			// Each call passes exactly one true flag. worldPositionStays false places the badge at
			// the pivot's local origin.
			var ui = Instantiate(hangoutService.Configuration.WorldSpaceMemorabiliaUiPrefab, pivot, worldPositionStays: false);
			ui.Initialize(this, hangoutService, GlobalServiceLocator.Instance.Get<TurtleCurrencyService>(), GlobalServiceLocator.Instance.Get<PlayerCameraService>(), GlobalServiceLocator.Instance.Get<PlayerService>(), isLock, isCoin, isKey, isComingSoon);
			return ui;
		}
	}
}
