using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.NodeCore
{
    /// <summary>
    /// Wrapper for polymorphic serialization for StateAction.
    /// </summary>
    [System.Serializable]
    public class StateActionTemplate : SerializedClass<StateAction>
    {
    }
}
