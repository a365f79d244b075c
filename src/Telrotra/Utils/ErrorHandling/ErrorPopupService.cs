/*
 * Shows error popups through PopupService, falling back to a default state-machine flow when no
 * dialog is registered for an error type. ShowErrorDialog also decides whether the error counts as
 * resolved when the popup closes. It searches the configuration libraries for entries naming the
 * error type, builds their resolution checker by reflection, and makes the close callback report
 * that checker's verdict. Without a checker, the close callback reports false.
 */
using System;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.ErrorHandling
{
    public class ErrorPopupService : IErrorPopupService, IService
    {
        /// <summary>
        /// Handed to resolution checkers so they can look up the services they test.
        /// </summary>
        private IDependencyInjector serviceLocator;
        private StateMachineData defaultPopupFlow;
        private PopupService popupService;
        private ErrorPopupConfigurationLibrary[] errorPopupConfigurationLibraries;

        public ErrorPopupService(StateMachineData defaultPopupFlow, IDependencyInjector serviceLocator,
            PopupService popupService, ErrorPopupConfigurationLibrary[] errorPopupConfigurationLibraries)
        {
            this.defaultPopupFlow = defaultPopupFlow;
            this.serviceLocator = serviceLocator;
            this.popupService = popupService;
            this.errorPopupConfigurationLibraries = errorPopupConfigurationLibraries;
        }

        /// <summary>
        /// Shows popup linked with given error type if exists.
        /// </summary>
        /// <param name="errorPopupType">Error popup type.</param>
        /// <param name="popupClosedCallback">Popup closed callback.</param>
        /// <param name="popupTheme">Optional popup theme.</param>
        public ILayerActivator ShowDialog(string errorPopupType, Action<ILayerActivator> popupClosedCallback = null, string popupTheme = "ANY")
        {
            // Existence is checked for the "ANY" theme, while the dialog is then shown with the
            // requested popupTheme.
            if (!popupService.HasDialog(errorPopupType, "ANY"))
                return ShowDefaultDialog(popupClosedCallback);

            return popupService.ShowDialog(errorPopupType, popupClosedCallback, popupTheme);
        }

        /// <summary>
        /// Shows popup linked with given error if exists.
        /// </summary>
        /// <param name="errorType">Error type.</param>
        /// <param name="popupClosedCallback">Popup closed callback.</param>
        /// <param name="popupTheme">Optional popup theme.</param>
        public ILayerActivator ShowErrorDialog(string errorType, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "ANY")
        {
            return ShowErrorDialog(new Error(errorType), popupClosedCallback, popupTheme);
        }

        /// <summary>
        /// Shows popup linked with given error if exists.
        /// </summary>
        /// <param name="error">Specified error type.</param>
        /// <param name="popupClosedCallback">Popup closed callback.</param>
        /// <param name="popupTheme">Optional popup theme.</param>
        public ILayerActivator ShowErrorDialog(Error error, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "ANY")
        {
			// A no-op default lets every path below invoke the callback unconditionally.
			if (popupClosedCallback == null)
			{
				popupClosedCallback = (errorResolved, layer) => { };
			}

            // A user cancellation shows nothing: the callback runs at once with false and a null
            // layer, and null is returned.
            if (error.ErrorType == Errors.USER_CANCELLED)
            {
                popupClosedCallback(false, null);
                return null;
            }

            // Find if error popup exists for error
            if (!popupService.HasDialog(error.ErrorType, "ANY"))
            {
                // The fallback dialog always reports the error as unresolved.
                return ShowDefaultDialog((layer) => popupClosedCallback(false, layer));
            }

            // Default close handling reports the error as unresolved. It is replaced below if a
            // checker is configured.
            Action<ILayerActivator> callback = (layer) => { popupClosedCallback(false, layer); };

            // Look for error configuration in error configuration libraries
            foreach (var configurationLibrary in errorPopupConfigurationLibraries)
            {
                // Every library and configuration is scanned with no early exit, so when several
                // entries match, the last checker that instantiates supplies the callback.
                foreach (ErrorPopupConfiguration configuration in configurationLibrary.Configuration)
                {
                    if (configuration.Identifiers.Contains(error.ErrorType) && !string.IsNullOrEmpty(configuration.ResolutionCheckerType))
                    {
                        IPopupErrorResolutionChecker resolutionChecker = null;
                        try
                        {
                            // The checker is created now but evaluated only when the popup closes,
                            // so it sees the state at close time.
                            resolutionChecker = Reflect.Instantiate(configuration.ResolutionCheckerType) as IPopupErrorResolutionChecker;
                            callback = (layer) =>
                            {
                                popupClosedCallback(resolutionChecker.EvaluateErrorResolved(error, serviceLocator), layer);
                            };
                        }
                        catch
                        {
                            // A failed instantiation is logged and the previous callback is kept,
                            // so the popup is still shown.
                            LogUtil.Error("[System]", this, $"Could not instantiate resolution checker with type: {configuration.ResolutionCheckerType}, remove it from the configuration.");
                        }
                    }
                }
            }

            return popupService.ShowDialog(error.ErrorType, callback, popupTheme);
        }

        private ILayerActivator ShowDefaultDialog(Action<ILayerActivator> popupClosedCallback)
        {
            return popupService.ShowDialog(defaultPopupFlow, popupClosedCallback);
        }
    }
}
