/*
 * Runs the base prefab-spawning behaviour only when playtesting was enabled at injection time.
 * Otherwise every lifecycle hook does nothing, while the starting and stopping hooks still invoke
 * their completion callback immediately so the state transition can continue.
 */
using System;

using Telrotra.Utils.DefaultActions;

namespace Turtles {
    public class SpawnScopedPrefabsOnPlaytestAction : SpawnScopedPrefabsAction {
        /// <summary>
        /// Read once in InjectDependencies, so later changes in PlaytestService are not seen.
        /// </summary>
        private bool isPlaytest;

        public void InjectDependencies(PlaytestService playtestService) {
            this.isPlaytest = playtestService.IsPlaytestEnabled;
        }

        protected override void OnStateWillStart() {
            if (this.isPlaytest) {
                base.OnStateWillStart();
            }
        }

        protected override void OnStateStarting(Action onCompleteCallback) {
            if (this.isPlaytest) {
                base.OnStateStarting(onCompleteCallback);
                return;
            }
            onCompleteCallback();
        }

        protected override void OnStateStopping(Action onCompleteCallback) {
            if (this.isPlaytest) {
                base.OnStateStopping(onCompleteCallback);
                return;
            }
            onCompleteCallback();
        }

        protected override void OnStateStopped() {
            if (this.isPlaytest) {
                base.OnStateStopped();
            }
        }
    }
}
