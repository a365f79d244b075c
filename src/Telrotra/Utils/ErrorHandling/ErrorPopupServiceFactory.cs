/*
 * Builds the ErrorPopupService. The default flow comes from the ErrorPopupConfigurationLibrary
 * registered with the service locator. The full set of libraries scanned for resolution checkers
 * is loaded from the Resources path "ErrorPopupConfigurationLibrary".
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.ErrorHandling
{
    public class ErrorPopupServiceFactory : IServiceFactory<ErrorPopupService>
    {
        public ErrorPopupService Construct(IDependencyInjector serviceLocator)
        {
            var defaultPopupDataFlow = serviceLocator.Get<ErrorPopupConfigurationLibrary>().DefaultFlowLayer;
            var popupService = serviceLocator.Get<PopupService>();
            var errorPopupConfigurationLibraries = Resources.LoadAll<ErrorPopupConfigurationLibrary>("ErrorPopupConfigurationLibrary");
            return new ErrorPopupService(defaultPopupDataFlow, serviceLocator, popupService, errorPopupConfigurationLibraries);
        }
    }
}
