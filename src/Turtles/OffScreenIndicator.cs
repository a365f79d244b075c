/*
 * Drives one UI marker for an off-screen target. Show records the target, side, borders and
 * masking mode, and switches between a masked portrait with a bottom edge and a plain unmasked
 * image. It then turns the marker toward its side and sets the animator's Show flag. Hide clears
 * that flag. The owning system reads the recorded values back to rebuild the marker when its
 * target changes side.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class OffScreenIndicator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator = null;
        [SerializeField]
        private Image portretImage = null;
        [SerializeField]
        private Image nonMaskedImage = null;
        [SerializeField]
        private RectTransform rotator = null;
        [SerializeField]
        private Mask mask = null;
        [SerializeField]
        private GameObject bottomEdge = null;

        public Transform Target { get; private set; }
        public Sprite Portret { get { return portretImage.sprite; } }
        public bool LeftOfTarget { get; private set; }
        public NormalizedBorders Borders { get; private set; }
        public bool Masked { get; private set; }

        public void Show(Transform target, Sprite portret, bool left, NormalizedBorders borders, bool masked)
        {
            Target = target;
            LeftOfTarget = left;
            Borders = borders;
            Masked = masked;

            mask.enabled = masked;
            mask.gameObject.GetComponent<Image>().enabled = masked;
            portretImage.gameObject.SetActive(masked);
            nonMaskedImage.gameObject.SetActive(!masked);
            bottomEdge.gameObject.SetActive(masked);

            // A null portrait leaves whatever sprite the prefab already has on both images.
            if (portret != null)
            {
                portretImage.sprite = portret;
                nonMaskedImage.sprite = portret;
            }

            // Rotate adds to the current rotation instead of setting it. The 180-degree flip for
            // right-side markers therefore relies on Show running once on a newly spawned
            // indicator.
            rotator.Rotate(0.0f, 0.0f, left ? 0.0f : 180.0f);

            animator.SetBool("Show", true);
        }

        public void Hide()
        {
            animator.SetBool("Show", false);
        }
    }
}
