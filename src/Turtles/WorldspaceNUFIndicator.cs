/*
 * World-space indicator: Show sets the portrait sprite, then sets the animator's Show bool. Hide
 * only clears the bool and leaves the sprite in place.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.NodeCore;
namespace Turtles
{
    public class WorldspaceNUFIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private Image portretImage;

        public void Show(Sprite portret)
        {
            portretImage.sprite = portret;
            animator.SetBool("Show", true);
        }

        public void Hide()
        {
            animator.SetBool("Show", false);
        }
    }
}
