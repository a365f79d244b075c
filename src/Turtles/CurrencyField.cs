/*
 * Shows the player's coin and key counts and animates each change by counting the displayed number
 * toward the new total. The currency service's change events drive OnCoinAmountChanged and
 * OnKeysAmountChanged. Each spawns a floating signed amount, stops any count already running for
 * that field and starts InterpolateValue. lastCoins and lastKeys hold the totals last received,
 * and InjectDependencies must run first because it sets them and the starting text.
 */
using System.Collections;
using I2.Loc;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Turtles
{
	public class CurrencyField : MonoBehaviour
	{
		[Header("Interpolation")]
		[SerializeField] private float minCoinsValueCountRate = 5f;

		[SerializeField] private float maxCoinsValueCountRate = 50f;

		[SerializeField] private float keysValueCountRate = 2f;

		[SerializeField] private float maxAudioRate = 30f;

		[SerializeField] private TextMeshProUGUI coinsField;

		[SerializeField] private TextMeshProUGUI keysField;
		
		[SerializeField] private GameObject keysPanel;

		[SerializeField] private SubtractCurrencyElement subtractCurrencyPrefab;

		[SerializeField] private Color coinsAmountChangedColor;

		[SerializeField] private Color keysAmountChangedColor;

		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))] private string valueCountUpEffect;

		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))] private string valueCountDownEffect;

		private TurtleCurrencyService turtleCurrencyService;

		private GlobalEvents globalEvents;

		private CustomizableHangoutService customizableHangoutService;

		private int lastCoins;

		private int lastKeys;

		private Coroutine coinsInterpolateCoroutine;

		private Coroutine keysInterpolateCoroutine;

		public void InjectDependencies(TurtleCurrencyService turtleCurrencyService, GlobalEvents globalEvents, CustomizableHangoutService customizableHangoutService)
		{
			this.turtleCurrencyService = turtleCurrencyService;
			this.globalEvents = globalEvents;
			this.customizableHangoutService = customizableHangoutService;
			
			lastCoins = turtleCurrencyService.Coins;
			lastKeys = turtleCurrencyService.Keys;

			coinsField.text = lastCoins.ToString();
			keysField.text = lastKeys.ToString();

			turtleCurrencyService.CoinsAmountChanged += OnCoinAmountChanged;
			turtleCurrencyService.KeysAmountChanged += OnKeysAmountChanged;
		}

		/// <summary>
		/// Shows the key panel only while some customizable is still locked, and returns whether it
		/// is shown.
		/// </summary>
		private bool ToggleKeyWallet()
		{
			var areEnabled = !customizableHangoutService.AreAllCustomizablesUnlocked();
			keysPanel?.SetActive(areEnabled);
			
			return areEnabled;
		}
		
		public void OnCoinAmountChanged(int coins)
		{
			int differenceAmountFromLast = (coins - lastCoins);
			// The floating amount is measured against the last received total: going from 120 to
			// 100 shows "-20".
			InstantiateSubtractCurrencyPrefab(coinsField.transform, differenceAmountFromLast, coinsAmountChangedColor);

			// Stopping the running count keeps two coroutines from writing the same field.
			if (coinsInterpolateCoroutine != null)
			{
				StopCoroutine(coinsInterpolateCoroutine);
			}
			
			// The field text must hold a plain integer, as InjectDependencies and InterpolateValue
			// write it, or int.Parse throws.
			int lastValue = int.Parse(coinsField.text);
			int difference = Mathf.Abs((coins - lastValue));
			// The count speed grows with the gap still on screen, clamped to 0..100. With the
			// defaults of 5 and 50, a gap of 50 counts at 27.5 per second, and any gap of 100 or
			// more counts at 50.
			float valueCountRate = Mathf.Lerp(minCoinsValueCountRate, maxCoinsValueCountRate, Mathf.InverseLerp(0, 100, difference));
			coinsInterpolateCoroutine = StartCoroutine(InterpolateValue(lastCoins, coins, valueCountRate, coinsField));
			lastCoins = coins;
		}
		
		public void OnKeysAmountChanged(int keys)
		{
			int differenceAmountFromLast = (keys - lastKeys);
			InstantiateSubtractCurrencyPrefab(keysField.transform, differenceAmountFromLast, keysAmountChangedColor);

			if (keysInterpolateCoroutine != null)
			{
				StopCoroutine(keysInterpolateCoroutine);
			}
			int lastValue = int.Parse(keysField.text);
			// Keys count from the value on screen at a fixed rate, 2 per second by default.
			keysInterpolateCoroutine = StartCoroutine(InterpolateValue(lastValue, keys, keysValueCountRate, keysField));
			lastKeys = keys;
		}

		public void OnDestroy()
		{
			turtleCurrencyService.CoinsAmountChanged -= OnCoinAmountChanged;
			turtleCurrencyService.KeysAmountChanged -= OnKeysAmountChanged;
		}

		private void InstantiateSubtractCurrencyPrefab(Transform position, int amount, Color color)
		{
			SubtractCurrencyElement textInstantiated = Instantiate(subtractCurrencyPrefab, position);
			textInstantiated.transform.localPosition = Vector3.zero;
			textInstantiated.Initialize(amount >= 0 ? $"+{amount}" : $"{amount}", color);
		}

		private IEnumerator InterpolateValue(int from, int to, float ratePerSecond, TextMeshProUGUI field)
		{
			if (from == to)
			{
				yield break;
			}

			float value = from;
			int lastValue = from;
			float lastValueTime = Time.time;
			bool positive = to > from;
			// Each frame moves value by ratePerSecond times the frame time, clamped between from
			// and to so it cannot overshoot. After the loop the exact target is written.
			while (!Mathf.Approximately(value, to))
			{
				float delta = (positive ? ratePerSecond : -ratePerSecond) * Time.deltaTime;
				value = Mathf.Clamp(value + delta, (positive ? from : to), (positive ? to : from));
				int roundedValue = Mathf.RoundToInt(value);
				field.text = roundedValue.ToString();
				// A tick sound plays only when the shown integer has changed and at least
				// 1/maxAudioRate seconds have passed, about 0.033 seconds at the default of 30.
				// lastValue advances only when a sound plays.
				if (roundedValue != lastValue && lastValueTime + (1f / maxAudioRate) <= Time.time)
				{
					globalEvents.Invoke(new AudioEvent("PLAY", positive ? valueCountUpEffect : valueCountDownEffect, gameObject));
					lastValue = roundedValue;
					lastValueTime = Time.time;
				}

				yield return null;
			}
			field.text = to.ToString();
		}
	}
}
