/*
 * Shows a turtle's desired food icon and a patience fill with an angry state. Close triggers the
 * close animation and, when the object is active, raises OnClosedEvent after closeTime.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class ThoughtBubbleBehaviour : MonoBehaviour
    {
        public Action OnClosedEvent;

        [SerializeField] private Animator animator;
        [SerializeField] private Image foodIcon;
        [SerializeField] private Image desireFill;
        [SerializeField] private float closeTime = 0.5f;

        public void SetIcon(Sprite icon)
        {
            foodIcon.sprite = icon;
        }

        public void SetPatience(float desire, bool hangry)
        {
            // Clamped to 0..1, so out-of-range patience values still draw a valid fill.
            desireFill.fillAmount = Mathf.Clamp01(desire);

            animator.SetBool("Hangry",  hangry);
        }

        public void Close()
        {
            animator.SetTrigger("Close");
            // Inactive objects cannot run coroutines, so only the trigger is set and OnClosedEvent
            // is not raised.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayedDestroy(closeTime));
            }
        }

        private IEnumerator DelayedDestroy(float time)
        {
            yield return new WaitForSeconds(time);
            OnClosedEvent?.Invoke();
        }
    }
}
