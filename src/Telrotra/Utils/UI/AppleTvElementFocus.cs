/*
 * Switches a UI element's focus look on and off. GainedFocus activates the listed game objects and
 * images and sets the listed texts to the focus color. LostFocus deactivates them and restores
 * each text's color from the dictionary that Awake fills. Awake must run before LostFocus, because
 * the restore reads from that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    public class AppleTvElementFocus : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] enableGameObjectsOnFocus;

        [SerializeField]
        private Image[] enableImagesOnFocus;

        [SerializeField]
        private Text[] textColorChanges;

        [SerializeField]
        private Color textColorOnFocus;

        /// <summary>
        /// Keyed by Text and filled in Awake, where null entries are skipped. Listing the same Text
        /// twice makes Add throw.
        /// </summary>
        private Dictionary<Text, Color> originalColors;

        public void Awake()
        {
            this.originalColors = new Dictionary<Text, Color>();
            
            foreach (Text element in textColorChanges)
            {
                if (element != null)
                {
                    this.originalColors.Add(element, element.color);
                }
            }
        }

        public void GainedFocus()
        {
            // Entries in this array and in the image array are used without a null check, so every
            // slot must be assigned.
            foreach (GameObject gameObject in this.enableGameObjectsOnFocus)
            {
                gameObject.SetActive(true);
            }

            foreach (Text element in textColorChanges)
            {
                if (element != null)
                {
                    element.color = textColorOnFocus;
                }
            }

            foreach (Image image in enableImagesOnFocus)
            {
                image.enabled = true;
            }
        }

        public void LostFocus()
        {
            foreach (GameObject gameObject in this.enableGameObjectsOnFocus)
            {
                gameObject.SetActive(false);
            }
            
            foreach (Text element in textColorChanges)
            {
                if (element != null)
                {
                    // Restores the color captured in Awake, so a color set on the text after Awake
                    // is lost when focus leaves.
                    element.color = this.originalColors[element];
                }
            }

            foreach (Image image in enableImagesOnFocus)
            {
                image.enabled = false;
            }
        }
    }
}
