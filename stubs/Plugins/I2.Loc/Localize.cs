// Stand-in of the I2 Localization plug-in (I2.Loc): the component that shows the translation of its term, with its
// parameters filled in, in the text component beside it (a TextMesh Pro text or a UI Text).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string term;

        public string Term { get => term; set => SetTerm(value); }

        /// <summary>Shows the translation of the term at once.</summary>
        public void SetTerm(string term)
        {
            this.term = term;
            OnLocalize();
        }

        /// <summary>Writes the translation, with parameters applied, into the text component of this object.</summary>
        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(term))
            {
                return;
            }

            string translation = LocalizationManager.GetTermTranslation(term, true, 0, true, true, gameObject, null);

            TMP_Text tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = translation;
                return;
            }

            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }

        private void OnEnable()
        {
            // Parameter values may have changed while the object was inactive.
            OnLocalize();
        }
    }
}
