using System;
using Telrotra.Utils.NodeRuntime;

namespace Telrotra.Utils.ErrorHandling
{
    public interface IErrorPopupService
    {
        ILayerActivator ShowDialog(string errorPopupType, Action<ILayerActivator> popupClosedCallback = null, string popupTheme = "ANY");
        ILayerActivator ShowErrorDialog(string errorType, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "ANY");
        ILayerActivator ShowErrorDialog(Error error, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "ANY");
    }
}
