/*
 * MonoBehaviour holding inspector-assigned references for a login test screen: a log pane, log-in
 * and log-out buttons, and status text.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeaveLoginTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private Button logInButton;

		[SerializeField]
		private Button logOutButton;

		[SerializeField]
		private Text statusText;
	}
}
