/*
 * MonoBehaviour holding inspector-assigned references for a vault test screen: a log pane, a
 * contents text, retrieve and claim buttons, and an add input with its button.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeaveVaultTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private Text vaultContentsText;

		[SerializeField]
		private Button retrieveButton;

		[SerializeField]
		private Button claimButton;

		[SerializeField]
		private InputField addInput;

		[SerializeField]
		private Button addButton;
	}
}
