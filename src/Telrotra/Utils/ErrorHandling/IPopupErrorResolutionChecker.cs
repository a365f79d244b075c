using Telrotra.Utils.Injection;

namespace Telrotra.Utils.ErrorHandling
{
    /// <summary>
    /// Named by type in an ErrorPopupConfiguration; asked when the error popup closes whether the error was resolved.
    /// </summary>
    public interface IPopupErrorResolutionChecker
    {
        bool EvaluateErrorResolved(Error error, IDependencyInjector serviceLocator);
    }
}
