using I2.Loc;
using Telrotra.Utils.ErrorHandling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Telrotra.Utils.Weave
{
    /// <summary>
    /// Add this to an application desiring to launch the the registration app. Configure link per build mode. If you would like localized URLs,
    /// put release links into the localization database and properties like GoogleTranslate://QA/HomeScreen/LaunchGame/Description_02
    /// </summary>
    public class WeaveButtonURLStarter : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        /// <summary>
        /// Both URLs are localization terms, so each language can have its own link.
        /// </summary>
        [TermsPopup]
        [SerializeField]
        protected string urlToOpenInDebugMode;
        [TermsPopup]
        [SerializeField]
        protected string urlToOpenInReleaseMode;

        /// <summary>
        /// The click listener is added only when a button is assigned; subclasses choose what
        /// OnEvent opens.
        /// </summary>
        void Awake()
        {
            if (button != null)
            {
                button.onClick.AddListener(OnEvent);
            }
        }

        protected virtual void OnEvent()
        {

        }
    }
}
