/*
 * Base for the flow's states. Starting any derived state runs the base start first and then
 * reports that state's StateType to analytics.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;

namespace Turtles
{
	public abstract class NUFBaseState : NUFState
	{
		protected NUFBaseState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			Analytics.TrackState(StateType, null);
		}

		public override void Stop()
		{
			base.Stop();
		}
	}
}
