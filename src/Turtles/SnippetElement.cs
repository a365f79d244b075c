/*
 * Drives an Animator: Reveal sets the revealed bool, RevealImmediately fires the reveal trigger,
 * and Initialize calls RevealImmediately only for elements already revealed.
 */
using Telrotra.Utils.Filter;
using TMPro;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Part of a snippet, the element can be revealed.
    /// </summary>
    public class SnippetElement : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public void Initialize(bool revealed)
        {
            if (revealed)
            {
                RevealImmediately();
            }
        }

        public void Reveal()
        {
            animator.SetBool("revealed", true);
        }

        public void RevealImmediately()
        {
            animator.SetTrigger("reveal");
        }
    }
}
