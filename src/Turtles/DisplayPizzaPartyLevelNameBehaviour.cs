/*
 * On Start, writes the name of the SnackPartyService's current level into the text element.
 */
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class DisplayPizzaPartyLevelNameBehaviour : MonoBehaviour
	{
		[SerializeField] private Text textElement;

		public void Start()
		{
			textElement.text = GlobalServiceLocator.Instance.Get<SnackPartyService>().Level.name;
		}
	}
}
