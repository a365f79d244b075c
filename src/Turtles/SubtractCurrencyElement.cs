/*
 * Short-lived text element that destroys its own GameObject destroyAfter seconds of scaled game
 * time after Awake, 2 by default, while Initialize sets the text and color shown.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Turtles
{
	public class SubtractCurrencyElement : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI textField;

		[SerializeField]
		private float destroyAfter = 2.0f;

		protected void Awake()
		{
			StartCoroutine(DelayedDestroy(destroyAfter));
		}

		public void Initialize(string text, Color color)
		{
			textField.text = text;
			textField.color = color;
		}

		private IEnumerator DelayedDestroy(float after)
		{
			yield return new WaitForSeconds (after);

			Destroy(gameObject);
		}
	}
}
