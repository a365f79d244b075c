/*
 * Drives the result label's animator: Show sets whether the level was won and whether this is the
 * first completion, then fires the appear trigger. The bools are set before the trigger so the
 * transition it starts sees them.
 */
using UnityEngine;
using TMPro;

namespace Turtles.ResultScreen
{
    [System.Serializable]
    internal class LabelValues
    {
        private static readonly int ANIM_APPEAR = Animator.StringToHash("Appear");
        private static readonly int ANIM_HASWON = Animator.StringToHash("HasWonLevel");
        private static readonly int ANIM_FIRSTTIME = Animator.StringToHash("FirstTime");

        [SerializeField]
        private Animator LabelAnimator = null;

        public void Show(bool hasWon,bool firstTime)
        {
            LabelAnimator.SetBool(ANIM_HASWON,hasWon);
            LabelAnimator.SetBool(ANIM_FIRSTTIME,firstTime);
            LabelAnimator.SetTrigger(ANIM_APPEAR);
        }
    }
}
