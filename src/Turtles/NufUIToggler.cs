/*
 * On Awake, activates the enable list and deactivates the disable list when NufConfig reports NUF
 * as active, and does the reverse otherwise. The flag is read once, so later changes to it are not
 * reflected.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class NufUIToggler : MonoBehaviour
    {
        [SerializeField]
        private NufConfig configuration;

        [SerializeField]
        private GameObject[] disableDuringNUF;

        [SerializeField]
        private GameObject[] enableDuringNUF;

        public void Awake()
        {
            // Both arrays are driven from this single value, so an object listed in both ends in
            // the state set by the disable loop, which runs last.
            bool isNufActive = configuration.IsNufActive;

            for (int i = 0; i < enableDuringNUF.Length; i++)
            {
                enableDuringNUF[i].SetActive(isNufActive);
            }

            for (int i = 0; i < disableDuringNUF.Length; i++)
            {
                disableDuringNUF[i].SetActive(!isNufActive);
            }
        }
    }
}
