using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// One popup entry: the popup identifiers it shows, its theme, and the flow layer PopupService
    /// pushes for them.
    /// </summary>
    public interface IPopupConfiguration
    {
        string[] Identifiers { get; }

        string ThemeID { get; }

        StateMachineData FlowLayer { get; }
    }
}
