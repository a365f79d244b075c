/*
 * Scrolls a rect upward at scrollSpeed units per second and, once TimeBeforeClose seconds have
 * passed since it was enabled, force-activates the attached button sender. Each enable resets the
 * timer and returns the rect to the height recorded in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	[RequireComponent(typeof(ButtonEventWithAudioSender))]
	public class CreditScroll : MonoBehaviour
	{
		[SerializeField] private float scrollSpeed;

		[SerializeField] private RectTransform rect;

		[SerializeField] private float TimeBeforeClose;

		private float currentTime;

		private float worldYvalue;

		private ButtonEventWithAudioSender buttonHandler;

		private bool closed;

		private void Awake()
		{
			worldYvalue = transform.position.y;
		}

		private void Start()
		{
			buttonHandler = GetComponent<ButtonEventWithAudioSender>();
		}

		private void OnEnable()
		{
			currentTime = 0f;
			closed = false;
			rect.position = new Vector3(transform.position.x, worldYvalue, transform.position.z);
		}

		private void Update()
		{
			currentTime += Time.deltaTime;
			// The closed flag makes ForceActivate fire once per enable, while scrolling continues.
			if (!closed && currentTime >= TimeBeforeClose)
			{
				closed = true;
				buttonHandler.ForceActivate();
			}
			rect.position += Vector3.up * scrollSpeed * Time.deltaTime;
		}
	}
}
