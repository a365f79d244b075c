/*
 * Builds the scene load service around the UnityCallbackService that the injector returns with
 * callHierarchy set to true.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.SceneLoading
{
  public class SceneLoadServiceFactory : IServiceFactory<SceneLoadService>
  {
    public SceneLoadService Construct(IDependencyInjector serviceLocator)
    {
      return new SceneLoadService(
        serviceLocator.Get<UnityCallbackService>(callHierarchy: true));
    }
  }
}
