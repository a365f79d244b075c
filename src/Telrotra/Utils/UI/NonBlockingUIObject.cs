using UnityEngine;

namespace Telrotra.Utils.UI
{
    /// <summary>
    ///  This compontent enables us to specify UI components that doesn't block G2G if needed.
    /// </summary>
    public class NonBlockingUIObject : MonoBehaviour { }
}
