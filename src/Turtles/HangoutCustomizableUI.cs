/*
 * Draws one world-space badge for a HangoutCustomizable, and the role flags passed to Initialize
 * decide which of its four widgets it keeps, destroying the rest. Initialize must run before
 * Start, which subscribes to currency and customizing events so each change re-runs Refresh.
 * Refresh works out a single State from the customizable and the services, and SetState shows the
 * kept widget only when that state matches its role.
 */
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class HangoutCustomizableUI : BillboardBehaviour
	{
		/// <summary>
		/// Refresh checks these in priority order: comingSoon first, then the two locked states,
		/// then Coin, and otherwise None.
		/// </summary>
		public enum State
		{
			Locked,
			LockedAndKey,
			Coin,
			comingSoon,
			None
		}

		[SerializeField]
		private Button coinBubble;
		[SerializeField]
		private Button keyBubble;
		[SerializeField]
		private RectTransform lockedImage;
		[SerializeField]
		private RectTransform CommingSoonImage;

		private HangoutCustomizable customizable;
		private TurtleCurrencyService turtleCurrencyService;
		private CustomizableHangoutService customizableHangoutService;
		private PlayerCameraService playerCameraService;
		private PlayerService playerService;
		private Transform bubblePivot;
		private Transform lockPivot;

		bool isLock;
		bool isCoin;
		bool isKey;
		bool isComingSoon;

		public void Initialize(HangoutCustomizable customizable, CustomizableHangoutService customizableHangoutService, TurtleCurrencyService turtleCurrencyService, PlayerCameraService playerCameraService, PlayerService playerService, bool isLock, bool isCoin, bool isKey, bool isComingSoon)
		{
			this.isLock = isLock;
			this.isCoin = isCoin;
			this.isKey = isKey;
			this.isComingSoon = isComingSoon;
			this.customizable = customizable;
			this.turtleCurrencyService = turtleCurrencyService;
			this.customizableHangoutService = customizableHangoutService;
			this.playerCameraService = playerCameraService;
			this.playerService = playerService;


			// With one flag set, only that role's widget survives, and it starts hidden until
			// SetState shows it.
			if (isCoin)
			{
				Destroy(keyBubble.gameObject);
				Destroy(this.lockedImage.gameObject);
				Destroy(this.CommingSoonImage.gameObject);
				this.coinBubble.gameObject.SetActive(false);
			}

			if (isKey)
			{			
				Destroy(this.coinBubble.gameObject);
				Destroy(this.lockedImage.gameObject);
				Destroy(this.CommingSoonImage.gameObject);
				this.keyBubble.gameObject.SetActive(false);
			}

			if (isLock)
			{			
				Destroy(this.coinBubble.gameObject);
				Destroy(this.keyBubble.gameObject);
				Destroy(this.CommingSoonImage.gameObject);
				this.lockedImage.gameObject.SetActive(false);
			}

			if (isComingSoon)
			{
				Destroy(this.coinBubble.gameObject);
				Destroy(this.keyBubble.gameObject);
				Destroy(this.lockedImage.gameObject);
				this.CommingSoonImage.gameObject.SetActive(false);
			}
			
			coinBubble.onClick.AddListener(OnTappedBubble);
			keyBubble.onClick.AddListener(OnTappedBubble);
		}
		
		public void Start()
		{
			Refresh();
			
			customizableHangoutService.StartedCustomizing += Refresh;
			customizableHangoutService.StoppedCustomizing += Refresh;
			turtleCurrencyService.CoinsAmountChanged += Refresh;
			turtleCurrencyService.KeysAmountChanged += Refresh;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// Mirrors the subscriptions made in Start, so the services keep no handler from a
			// destroyed badge.
			turtleCurrencyService.CoinsAmountChanged -= Refresh;
			turtleCurrencyService.KeysAmountChanged -= Refresh;
			customizableHangoutService.StartedCustomizing -= Refresh;
			customizableHangoutService.StoppedCustomizing -= Refresh;
		}
		
		public void Refresh()
		{
			if (!customizable.GroupUnlocked)
			{
				SetState(State.comingSoon);
				return;
			}

			if (!customizable.Unlocked)
			{
				// LockedAndKey needs at least one key and no customizing in progress; otherwise
				// the state is plain Locked.
				if (turtleCurrencyService.Keys > 0 && !customizableHangoutService.IsCustomizing)
				{
					SetState(State.LockedAndKey);
					return;
				}

				SetState(State.Locked);
				return;
			}

			// Coin is shown when any unpurchased item at this location is affordable. For example,
			// an item priced 50 with 60 coins gives Coin; while customizing, this check is skipped
			// and the state is None.
			if (!customizableHangoutService.IsCustomizing)
			{
				var memorabilias = customizableHangoutService.Configuration.GetMemorabilias(customizable.Location);
				foreach (var memorabiliaId in memorabilias)
				{
					if (!customizableHangoutService.IsPurchased(customizable.Location, memorabiliaId) && customizableHangoutService.Configuration.GetMemorabilia(memorabiliaId).Price <= turtleCurrencyService.Coins)
					{
						SetState(State.Coin);
						return;
					}
				}
			}	
			
			SetState(State.None);
		}

		/// <summary>
		/// These overloads only adapt the int and HangoutCustomizable event signatures to Refresh.
		/// </summary>
		private void Refresh(int count)
		{
			Refresh();
		}

		private void Refresh(HangoutCustomizable hangoutCustomizable)
		{
			Refresh();
		}
		
		private void SetState(State state)
		{
			
			// Each badge touches only the widget for its own role, since Initialize destroyed the
			// others.
			if (isComingSoon)
			{
				CommingSoonImage.gameObject.SetActive(state == State.comingSoon);
			}

			if (isCoin)
			{
				coinBubble.gameObject.SetActive(state == State.Coin && isCoin);
			}
			
			if (isKey)
			{
				this.keyBubble.gameObject.SetActive(state == State.LockedAndKey && isKey);
			}

			if (isLock)
			{
				this.lockedImage.gameObject.SetActive((state == State.LockedAndKey || state == State.Locked) && isLock);
			}
		}

		private void SetScaling(params RectTransform[] objectsToScale)
		{
			foreach (var rect in objectsToScale)
			{
				// Scale follows the height of the camera's view at the badge's distance,
				// 2·d·tan(fov/2), divided by 10. For example, d = 10 and fov = 60 give about
				// 11.55, so the scale is about 1.15.
				var distance = (playerService.PlayerActor.Position - rect.position).magnitude;
				
				var height = 2 * distance * Mathf.Tan(playerCameraService.FieldOfView * 0.5f * Mathf.Deg2Rad);
				
				var scale = height / 10;

				rect.localScale = new Vector3(scale, scale, scale);
			}
		}

		private void OnTappedBubble()
		{
			// Bubble clicks go through the same path as a world tap, so Tap's groupUnlocked check
			// still applies.
			customizable.Tap(Vector3.zero, null);
		}
	}
}
