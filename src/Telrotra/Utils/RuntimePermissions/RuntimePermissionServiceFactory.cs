/*
 * Supplies the runtime permission service by resolving the Android implementation from the
 * injector, whatever the platform.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.RuntimePermissions
{
  public class RuntimePermissionServiceFactory : IServiceFactory<RuntimePermissionService>
  {
    public RuntimePermissionService Construct(IDependencyInjector serviceLocator)
    {
      return serviceLocator.Get<AndroidRuntimePermissionService>();
    }
  }
}
