/*
 * MonoBehaviour holding inspector-assigned references for a leaderboard test screen. The submit
 * controls are a dropdown, info text, score input and button, and the retrieve controls are a
 * dropdown, a friends-only toggle, limit and date-range inputs and a button. It also holds a popup
 * prefab and a log pane.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeaveLeaderboardsTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private Dropdown submitDropdown;

		[SerializeField]
		private Text submitInfoText;

		[SerializeField]
		private InputField scoreInput;

		[SerializeField]
		private Button submitButton;

		[SerializeField]
		private Dropdown retrieveDropdown;

		[SerializeField]
		private Toggle friendsOnlyToggle;

		[SerializeField]
		private InputField limitInput;

		[SerializeField]
		private InputField startDateInput;

		[SerializeField]
		private InputField endDateInput;

		[SerializeField]
		private Button retrieveButton;

		[SerializeField]
		private GameObject leaderboardPopupPrefab;
	}
}
