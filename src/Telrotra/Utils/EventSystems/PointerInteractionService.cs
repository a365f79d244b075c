using Telrotra.Utils.Services;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// The service of pointer interaction with the UI, which UIHelperMethods resolves.
	/// </summary>
	public class PointerInteractionService : IService
	{
	}
}
