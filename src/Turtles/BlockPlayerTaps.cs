/*
 * A scoped state action that blocks the player's tap input while its scope is active: starting the
 * scope sets IsInputBlocked on the player's tap executor, and stopping it clears the flag. Because
 * the flag is a plain bool, overlapping scopes unblock input when the first one stops.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class BlockPlayerTaps : ScopedStateAction<BlockPlayerTaps>
    {
        private PlayerService playerService;

        public void InjectDependencies(PlayerService playerService)
        {
            this.playerService = playerService;
        }
        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            playerService.PlayerActor.GetExecutor<PlayerTapExecutor>().IsInputBlocked = true;
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();

            playerService.PlayerActor.GetExecutor<PlayerTapExecutor>().IsInputBlocked = false;
        }

    }
}
