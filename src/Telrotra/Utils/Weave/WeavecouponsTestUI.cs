/*
 * MonoBehaviour holding inspector-assigned references for a coupon test screen: a log pane, a code
 * input and a redeem button.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Weave
{
	public class WeavecouponsTestUI : MonoBehaviour
	{
		[SerializeField]
		private LogPane logPane;

		[SerializeField]
		private InputField codeInput;

		[SerializeField]
		private Button redeemButton;
	}
}
