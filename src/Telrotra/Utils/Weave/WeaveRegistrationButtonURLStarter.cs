/*
 * Holds a button reference assigned in the inspector; no behaviour is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.Weave
{
    public class WeaveRegistrationButtonURLStarter : MonoBehaviour
    {
        [SerializeField]
        private Button button;
    }
}
