/*
 * Builds a SessionAuthenticationDataTracker with an empty store, without using the injector it is
 * given.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Users
{
  public class SessionAuthenticationDataTrackerFactory : IServiceFactory<SessionAuthenticationDataTracker>
  {
    public SessionAuthenticationDataTracker Construct( IDependencyInjector serviceLocator )
    {
      return new SessionAuthenticationDataTracker();
    }
  }
}
