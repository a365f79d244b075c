using System;

using UnityEngine;

using Telrotra.Utils.NodeCore;

namespace Telrotra.UtilsTests.NodeRuntime {
    public class MockAction : StateAction {
        [SerializeField] bool blockStarting;
        [SerializeField] bool blockStopping;

        public MockAction(bool blockStarting, bool blockStopping) {
            this.blockStarting = blockStarting;
            this.blockStopping = blockStopping;
        }

        /// <summary>
        /// Leaves both flags false, so both phases pass straight through to the base behaviour.
        /// </summary>
        public MockAction() { }

        protected override void OnStateStarting(Action onCompleteCallback) {
            // When blocked, returns without handing onCompleteCallback to the base implementation.
            if (this.blockStarting)
                return;

            base.OnStateStarting(onCompleteCallback);
        }

        protected override void OnStateStopping(Action onCompleteCallback) {
            // When blocked, returns without handing onCompleteCallback to the base implementation.
            if (this.blockStopping)
                return;

            base.OnStateStopping(onCompleteCallback);
        }
    }
}
