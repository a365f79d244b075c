/*
 * Declares a flow event type that carries no data of its own.
 */
using Telrotra.Utils.Flow;

namespace Telrotra.Utils.Users
{
	public class LoginCompletedEvent : FlowEvent
	{

	}
}
