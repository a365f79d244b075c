/*
 * Binds an audio toggle to SettingsService.Audio. InjectDependencies copies the stored value into
 * the toggle before adding the listener, so that first assignment triggers no save and no sound.
 * Each later change stores the value, updates the Animator's AudioOn flag and plays a button
 * sound, and Start syncs the flag once.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Events;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class SettingsScreen : MonoBehaviour
	{
		[SerializeField]
		private Toggle audioToggle;

		[SerializeField]
		[ConstantTag(typeof(string), typeof(AudioActions))]
		private string audioToggleSound = "GLOBAL/UI/BUTTON_PRESS";

		private SettingsService settingsService;
		private GlobalEvents globalEvents;

		public void InjectDependencies(SettingsService settingsService, GlobalEvents globalEvents)
		{
			this.settingsService = settingsService;
			this.globalEvents = globalEvents;

			audioToggle.isOn = settingsService.Audio;
			audioToggle.onValueChanged.AddListener(ToggleAudio);
		}

		private void Start()
		{
			audioToggle.GetComponent<Animator>().SetBool("AudioOn", audioToggle.isOn);
		}

		private void ToggleAudio(bool value)
		{
			settingsService.Audio = value;
			audioToggle.GetComponent<Animator>().SetBool("AudioOn", value);
			globalEvents.Invoke(new AudioEvent("PLAY", audioToggleSound, gameObject));
		}
	}
}
