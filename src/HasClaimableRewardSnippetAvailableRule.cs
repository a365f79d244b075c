/*
 * Flow rule that holds when the progression service reports a claimable snippet reward, or, with
 * invert set, when it reports none; the service must be injected before Valid is read.
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Turtles;
using UnityEngine;

public class HasClaimableRewardSnippetAvailableRule : Rule
{
    [SerializeField]
    private bool invert = false;

    PlayerProgressionService playerProgressionService;

    public override string DisplayName { get { return "There is " + (invert ? "not" : "") + " a claimable snippet reward available"; } }
    /// <summary>
    /// Comparing with invert flips the result: an available reward with invert true gives false.
    /// </summary>
    public override bool Valid { get { return (playerProgressionService.HasClaimableRewardSnippetAvailable != invert); } }

    public void InjectDependencies(PlayerProgressionService playerProgressionService)
    {
        this.playerProgressionService = playerProgressionService;
    }
}
