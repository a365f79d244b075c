/*
 * Marks the sticker information NUF state as completed when the popup starts; the service must be
 * injected before Start.
 */
using Telrotra.Utils.NUF;
using UnityEngine;

public class StickerInformationPopupScreen : MonoBehaviour
{
    private NUFScopedService nufService;

    public void InjectDependencies(NUFScopedService nufService)
    {
        this.nufService = nufService;
    }

    protected void Start()
    {
        nufService.GetState("STICKER_INFORMATION_STATE").ForceCompletion();
    }
}
