/*
 * MonoBehaviour holding inspector-assigned references for an achievements test screen: a log pane,
 * a parent for bar instances, two bar prefabs, a cross-app header object, two further game objects
 * and a retrieve button.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeaveAchievementsTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private RectTransform achievementBarParent;

		[SerializeField]
		private GameObject achievementBarPrefab;

		[SerializeField]
		private GameObject crossAppAchievementBarPrefab;

		[SerializeField]
		private GameObject crossAppAchievementHeaderGO;

		[SerializeField]
		private GameObject performedInThisGameGO;

		[SerializeField]
		private GameObject rewardInThisGameGO;

		[SerializeField]
		private Button retrieveButton;
	}
}
