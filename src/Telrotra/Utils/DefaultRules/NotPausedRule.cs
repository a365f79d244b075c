/*
 * Valid only while the TimeManagerService from the global service locator reports that it is not
 * paused.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;

namespace Telrotra.Utils.DefaultRules
{
	public class NotPausedRule : Rule
	{
		public override bool Valid => Telrotra.Utils.Services.GlobalServiceLocator.Instance.Get<TimeManagerService>().Paused == false;

		public override string DisplayName => "Not paused";
	}
}
