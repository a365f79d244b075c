/*
 * Flow state HANGOUT_CUSTOMIZATION_STATE, startable once FIRST_LEVEL_SELECT_STATE is complete. In
 * play mode a coroutine waits until the hangout has loaded customizables and is registered as
 * shown, then pauses half a second. It then opens customization for the item at LOCATION_06 and
 * only after that listens for an unlocked-customisable event, which completes and stops the state.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.SceneLoading;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufHangoutCustomizationState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				return "HANGOUT_CUSTOMIZATION_STATE";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart && this.nufService.GetState("FIRST_LEVEL_SELECT_STATE").HasBeenCompleted;
			}
		}
		
		public override bool CanSetStartable
		{
			get
			{
				return false;
			}
		}
		
		private GlobalEvents globalEvents;
		private GlobalServiceLocator serviceLocator;
		private SceneLoadService sceneLoadService;
		private CoroutineService coroutineService;

		private NufResourceService nufResourceService;
		private CustomizableHangoutService customizableHangoutService;

		public NufHangoutCustomizationState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			if (Application.isPlaying)
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.globalEvents = this.serviceLocator.Get<GlobalEvents>(null);

				this.customizableHangoutService = this.serviceLocator.Get<CustomizableHangoutService>(null);
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);
				this.nufResourceService = this.serviceLocator.Get<NufResourceService>(null);
				this.coroutineService.StartCoroutine(DelayedStart(), this, "");
			}
		}

		public IEnumerator DelayedStart()
		{
			// Both conditions must hold to go on: at least one customizable loaded, and the
			// IN_HANGOUT tag registered.
			while (this.customizableHangoutService.LoadeCustomizablesCount == 0 || !this.nufResourceService.ContainsTag("IN_HANGOUT"))
			{
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			List<HangoutCustomizable> hangoutCustomizables = this.customizableHangoutService.GetAllCustomizables();
			// Only the first customizable at LOCATION_06 is opened. If none matches, nothing is
			// opened, but the subscription below still happens.
			for (int index = 0; index < hangoutCustomizables.Count; index++)
			{
				if (hangoutCustomizables[index].Location == "LOCATION_06")
				{
					this.customizableHangoutService.StartCustomizingHangout(hangoutCustomizables[index]);
					break;
				}
			}

			// Subscribing after customization is opened means unlock events raised before this
			// point do not complete the state.
			this.globalEvents.Subscribe<UnlockedCustomisableEvent>(this.OnUnlockedCustomisableEvent);
		}

		public override void Stop()
		{
			base.Stop();
			if (Application.isPlaying)
			{
				// The context is stopped first, so a DelayedStart that is still waiting cannot
				// subscribe after Stop has run.
				this.coroutineService.StopContext(this);
				this.globalEvents.Unsubscribe<UnlockedCustomisableEvent>(this.OnUnlockedCustomisableEvent);
			}
		}

		public override void ResetCompletion()
		{
			base.ResetCompletion();
		}

		public override void Update()
		{
			base.Update();
		}

		public override void ForceCompletion()
		{
			base.ForceCompletion();
			this.Stop();
		}

		private void OnUnlockedCustomisableEvent(UnlockedCustomisableEvent e)
		{
			this.ForceCompletion();
		}
	}
}
