using System;

namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// A state action that works behind the loading screen when its state is entered from another
    /// state (see LoadingScreenManager).
    /// </summary>
    public interface ILoadingScreenInteractor
    {
        /// <summary>
        /// True when the action has nothing to do behind a loading screen, so none is shown for it.
        /// </summary>
        bool CanSkipLoadingScreen { get; }

        /// <summary>
        /// Called once the loading screen is fully shown; the action calls onLoadingComplete when
        /// its work is done.
        /// </summary>
        void OnLoadingScreenActivated(Action onLoadingComplete);
    }
}
