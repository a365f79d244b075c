/*
 * Station timer UI: SetFill drives both a radial fill image and a clock hand from one clamped
 * value, and an animator bool shows or hides the timer. While enabled, it hides itself when a
 * LevelTimeUpEvent arrives.
 */
using Telrotra.Utils.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class StationTimer : MonoBehaviour
    {
        [SerializeField]
        private Image fill;
        [SerializeField]
        private Transform clockHand;
        [SerializeField]
        private Animator animator;

        private GlobalEvents globalEvents;

        protected void OnEnable()
        {
            // Depends on Awake having fetched globalEvents; Unity runs Awake before the first
            // OnEnable.
            globalEvents.Subscribe<LevelTimeUpEvent>(OnLevelTimeUpEvent);
        }

        protected void OnDisable()
        {
            globalEvents.Unsubscribe<LevelTimeUpEvent>(OnLevelTimeUpEvent);
        }

        private void Awake()
        {
            globalEvents = Telrotra.Utils.Services.GlobalServiceLocator.Instance.Get<GlobalEvents>();
        }

        public void Show() 
        {
            if (animator != null)
            {
                animator.SetBool("show", true);
            }
        }

        public void Hide() 
        {
            if (animator != null)
            {
                animator.SetBool("show", false);
            }
        }

        public void SetFill(float fillAmount)
        {
            // Clamped to 0..1; for example, 0.25 fills a quarter and turns the hand to 90 degrees,
            // while 1.3 acts as 1.
            fillAmount = Mathf.Clamp01(fillAmount);

            fill.fillAmount = fillAmount;

            // Clock rotation
            Vector3 rot = clockHand.localEulerAngles;
            // Keeps the hand's current x and y angles and replaces only z.
            rot.z = 360f * fillAmount;
            clockHand.localRotation = Quaternion.Euler(rot);
        }

        private void OnLevelTimeUpEvent(LevelTimeUpEvent levelTimeUpEvent)
        {
            Hide();
        }
    }
}
