/*
 * Declares a service type that has no members of its own.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Weave
{
	public class UpdateStateOnLoginOrGoOnlineService : IService
	{
	}
}
