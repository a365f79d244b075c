/*
 * Process-wide locator reached through Instance. Instance creates it lazily and creates a new one
 * whenever Application.isPlaying differs from its value at creation, so edit mode and play mode
 * never share a locator. Only a locator created in play mode resolves the IBootstrapService types.
 */
namespace Telrotra.Utils.Services {
	using System.Linq;
	using Reflection;
	using Extensions;
	using UnityEngine;

	public class GlobalServiceLocator : BaseServiceLocator {

		static bool wasPlayingWhenCreatedInstance;
		static GlobalServiceLocator instance;
		public static GlobalServiceLocator Instance {
			get {
				if (instance == null || wasPlayingWhenCreatedInstance != Application.isPlaying) {
					instance = new GlobalServiceLocator();
					wasPlayingWhenCreatedInstance = Application.isPlaying;
					if (wasPlayingWhenCreatedInstance)
						BootstrapServices(instance);
				}

				return instance;
			}
		}

		GlobalServiceLocator() : base() { }

		public override void Dispose() {
			base.Dispose();
			instance = null;
		}

		protected override IService ConstructFromFactory(Internal.IServiceFactory factory, Injection.IDependencyInjector injector) {
			return base.ConstructFromFactory(factory, injector);
		}

		static void BootstrapServices(BaseServiceLocator instance) {
			// Higher Bootstrap priority resolves first, and types without the attribute count as
			// 0; for example, priorities 10, 0 and -5 resolve in that order.
			var orderedServices = from t in Reflect.AllTypesFrom<IBootstrapService>()
								  let priority = t.HasAttribute<BootstrapAttribute>() ? t.GetAttribute<BootstrapAttribute>().Priority : 0
								  orderby priority descending
								  select t;
			foreach (var service in orderedServices) {
				instance.Get(service);
			}
		}
	}
}
