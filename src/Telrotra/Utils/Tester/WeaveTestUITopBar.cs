/*
 * Holds inspector-assigned references for a test screen's top bar: nine buttons and eight panes,
 * with one pane for each button except the hide button. No behaviour is defined here, so the
 * fields hold only what is wired up in the Unity editor.
 */
using UnityEngine;
using UnityEngine.UI;

using Telrotra.Utils.Extensions;

namespace Telrotra.Utils.Tester
{
	/// <summary>
	/// Every field is private and serialized, so its value comes only from the scene or prefab, and
	/// nothing in this class reads it.
	/// </summary>
	public class WeaveTestUITopBar : MonoBehaviour
	{
        [SerializeField]
        private Button loginButton;
        [SerializeField]
        private Button leaderboardsButton;
        [SerializeField]
        private Button achievementsButton;
        [SerializeField]
        private Button couponsButton;
        [SerializeField]
        private Button tournamentsButton;
        [SerializeField]
        private Button rewardsButton;
        [SerializeField]
        private Button rulesButton;
        [SerializeField]
        private Button vaultButton;
        [SerializeField]
        private Button hideButton;

        [SerializeField]
        private GameObject loginPane;
        [SerializeField]
        private GameObject leaderboardsPane;
        [SerializeField]
        private GameObject achievementsPane;
        [SerializeField]
        private GameObject couponsPane;
        [SerializeField]
        private GameObject tournamentsPane;
        [SerializeField]
        private GameObject rewardsPane;
        [SerializeField]
        private GameObject rulesPane;
        [SerializeField]
        private GameObject vaultPane;
    }
}
