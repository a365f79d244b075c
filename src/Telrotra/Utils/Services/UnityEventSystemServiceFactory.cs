/*
 * Factory that the service locator's reflection binds to UnityEventSystemService: it creates an
 * EventSystem GameObject with a PointerInteractionInputModule, keeps it alive across scene loads,
 * and wraps it in the service.
 */
namespace Telrotra.Utils.Services {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using Telrotra.Utils.EventSystems;
	using Telrotra.Utils.Injection;

	public class UnityEventSystemServiceFactory : IServiceFactory<UnityEventSystemService> {
		public UnityEventSystemService Construct(IDependencyInjector serviceLocator) {
			var eventSystem = new GameObject("EventSystem");
			eventSystem.AddComponent<EventSystem>();
			eventSystem.AddComponent<PointerInteractionInputModule>();
			Object.DontDestroyOnLoad(eventSystem);
			return new UnityEventSystemService(eventSystem);
		}
	}
}
