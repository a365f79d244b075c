/*
 * Holds inspector references to a log text, a clear button and a scroll view; no behaviour is
 * defined here.
 */
using Telrotra.Utils.Logging;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.Weave
{
    public class LogPane : MonoBehaviour
    {
        [SerializeField]
        private Text logText;
        [SerializeField]
        private Button clearButton;
        [SerializeField]
        private ScrollRect scrollRect;
    }
}
