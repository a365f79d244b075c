/*
 * Lets the player pick a challenge by button or by tap: either input sets the desired level
 * manager to the type named by requestedChallenge and plays a sound.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class TempChallengeSelectionComponent : MonoBehaviour, IInputToggler, ITappable
	{
		[SerializeField] private Button optionalButton;
		[SerializeField] [TypeFilter(typeof(ILevelManager))] protected string requestedChallenge;

		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
		private string audioEvent = "GLOBAL/UI/BUTTON_PRESS";
			
		private GlobalEvents globalEvents;
		private LevelManagerProviderService levelManagerProviderService;
		protected void Awake()
		{
			// The button is optional, so the enable and disable calls also skip it when unset;
			// tapping still works without it.
			if (optionalButton != null)
			{
				optionalButton.onClick.AddListener(OnEvent);
			}

			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>(null, true, true);
			levelManagerProviderService = GlobalServiceLocator.Instance.Get<LevelManagerProviderService>(null, true, true);
		}

		public void EnableInput()
		{
			if (optionalButton != null)
			{
				optionalButton.interactable = true;
			}
		}

		public void DisableInput()
		{
			if (optionalButton != null)
			{
				optionalButton.interactable = false;
			}
		}

		/// <summary>
		/// Virtual so subclasses can change what choosing the challenge does. Button clicks and Tap
		/// both end up here.
		/// </summary>
		protected virtual void OnEvent()
		{
			levelManagerProviderService.DesiredLevelManager = requestedChallenge.LoadType();
			globalEvents.Invoke(new AudioEvent("PLAY", audioEvent, gameObject, null, 1f, null));
		}

		/// <summary>
		/// The tapped point and collider are not used; every tap selects the challenge.
		/// </summary>
		public void Tap(Vector3 tappedPoint, Collider collider)
		{
			OnEvent();
		}
	}
}
