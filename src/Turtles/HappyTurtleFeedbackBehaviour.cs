/*
 * Shows a localized feedback message and, closeTime seconds after the object starts, raises
 * OnClosedEvent so that a listener can dismiss it.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Turtles
{
    public class HappyTurtleFeedbackBehaviour : MonoBehaviour
    {
        public Action OnClosedEvent;

        [SerializeField]
        private float closeTime = 4;

        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private Localize localizedText = null;

        /// <summary>
        /// Unity runs this coroutine once, on start. A handler attached after the delay has passed
        /// never receives the event.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForSeconds(closeTime);
            OnClosedEvent?.Invoke();
        }

        public void SetTerm(string term)
        {
            localizedText.SetTerm(term);
        }
    }
}
