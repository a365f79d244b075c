/*
 * Node rule that passes when SnackPartyService has a selected level, or when it has none if
 * inverted is set; it needs InjectDependencies before Valid is read.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
	public class SelectedLevelRule : Rule
	{
		[SerializeField] private bool inverted;
		private SnackPartyService snackPartyService;
		public override string DisplayName => (inverted ? "Has not" : "Has") + " selected a level";
		public override bool Valid => inverted ? snackPartyService.Level == null : snackPartyService.Level != null;

		public void InjectDependencies(SnackPartyService snackPartyService)
		{
			this.snackPartyService = snackPartyService;
		}
	}
}
