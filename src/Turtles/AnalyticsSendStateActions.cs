/*
 * Each time its state starts, tracks an analytics state named by the serialized stateName, with no
 * parameters.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class AnalyticsSendStateActions : StateAction
    {
        [SerializeField]
        private string stateName;

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            Analytics.TrackState(stateName, null);
        }
    }
}
