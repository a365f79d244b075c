/*
 * Turns tapping off while the scope runs. On stop it sets tapping back to true regardless of what
 * it was before the scope started.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class ScopedDisableTappableAction : ScopedStateAction<ScopedDisableTappableAction>
    {
        private TappableInfo tappableInfo;

        public void InjectDependencies(TappableInfo tappableInfo)
        {
            this.tappableInfo = tappableInfo;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();
            tappableInfo.TappingEnabled = false;
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            tappableInfo.TappingEnabled = true;
        }
    }
}
