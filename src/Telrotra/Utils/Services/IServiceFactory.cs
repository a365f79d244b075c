/*
 * Builds a service of type ServiceType from a dependency injector; because ServiceType is
 * covariant, a factory for a derived service can be used as a factory for its base.
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Services
{
	public interface IServiceFactory<out ServiceType> : Internal.IServiceFactory where ServiceType : IService {
		ServiceType Construct(IDependencyInjector serviceLocator);   
	}
}
