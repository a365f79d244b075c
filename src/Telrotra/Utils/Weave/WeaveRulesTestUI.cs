/*
 * MonoBehaviour holding inspector-assigned references for a rules test screen: a log pane plus
 * retrieve and print buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeaveRulesTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private Button retrieveButton;

		[SerializeField]
		private Button printButton;
	}
}
