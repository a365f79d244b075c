/*
 * Records the configured milestone each time the assigned button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class RecordUpsightMilestoneButton : MonoBehaviour
	{
		[SerializeField]
		[ConstantTag(typeof(string), typeof(UpsightMilestones))]
		private string scope;

		[SerializeField]
		private Button button;
	
		private UpsightService upsightService;
	
		public void InjectDependencies(UpsightService upsightService)
		{
			this.upsightService = upsightService;
		}
	
		protected void Awake()
		{
			// The listener is added in Awake, but the service arrives through InjectDependencies,
			// so clicks need injection to have run first.
			button.onClick.AddListener(OnClickEvent);
		}
	
		private void OnClickEvent()
		{
			upsightService.RecordMilestone(scope);
		}
	}
}
