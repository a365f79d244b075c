/*
 * Keeps the session's authentication data keyed by the concrete type of the login service that
 * produced it. TrackLoginService wraps a service in a LoginTracker. The tracker subscribes to the
 * service's logged-in and logged-out events and forwards only the successful ones. A forwarded
 * login stores the data under the service's runtime type, and a forwarded logout removes that
 * entry. Dispose unsubscribes from and disposes every tracker, then clears the list.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Users
{
  public class SessionAuthenticationDataTracker : IService, IDisposable
  {
    private Dictionary<Type, IAuthenticationData> authData = new Dictionary<Type, IAuthenticationData>();
    public Dictionary<Type, IAuthenticationData> AuthData
    {
      get { return authData; }
    }

    private List<LoginTracker> loginTrackers = new List<LoginTracker>();

    /// <summary>
    /// A passed dictionary is used as the store itself, not copied, so later logins and logouts
    /// change the caller's dictionary too.
    /// </summary>
    public SessionAuthenticationDataTracker( Dictionary<Type, IAuthenticationData> authData = null )
    {
      if ( authData != null )
      {
        this.authData = authData;
      }
    }

    public IAuthenticationData GetAuthenticationData<T>() where T : ILoginService
    {
      // Entries are stored under loginService.GetType(), so T must be the exact concrete service
      // type for a match; an interface or base type returns null.
      if ( authData.ContainsKey( typeof( T ) ) )
      {
        return authData[ typeof( T ) ];
      }

      return null;
    }

    public void TrackLoginService( ILoginService loginService )
    {
      LoginTracker loginTracker = new LoginTracker( loginService );
      loginTracker.LoginEvent += OnLoginEvent;
      loginTracker.LogoutEvent += OnLogoutEvent;
      loginTrackers.Add( loginTracker );
    }

    public void Dispose()
    {
      foreach ( LoginTracker loginTracker in loginTrackers )
      {
        loginTracker.LoginEvent -= OnLoginEvent;
        loginTracker.LogoutEvent -= OnLogoutEvent;
        loginTracker.Dispose();
      }

      loginTrackers.Clear();
    }

    private void OnLogoutEvent( ILoginService loginService )
    {
      authData.Remove( loginService.GetType() );
    }

    private void OnLoginEvent( ILoginService loginService, IAuthenticationData authData )
    {
      this.authData.SetOrCreate( loginService.GetType(), authData );
    }

    private class LoginTracker : IDisposable
    {
      public event Action<ILoginService, IAuthenticationData> LoginEvent;
      public event Action<ILoginService> LogoutEvent;

      private ILoginService loginService;

      private bool hasBeenDisposed;

      public LoginTracker( ILoginService loginService )
      {
        this.loginService = loginService;

        this.loginService.LoggedInEvent += OnLoggedInEvent;
        this.loginService.LoggedOutEvent += OnLoggedOutEvent;
      }

      public void Dispose()
      {
        // Makes a second Dispose a no-op, so unsubscribing never runs twice against the nulled
        // service.
        if ( hasBeenDisposed )
        {
          return;
        }

        hasBeenDisposed = true;

        loginService.LoggedInEvent -= OnLoggedInEvent;
        loginService.LoggedOutEvent -= OnLoggedOutEvent;

        // For cleanliness
        loginService = null;
      }

      private void OnLoggedInEvent( bool success, bool wasSilentLogin, ErrorHandling.Error error, IAuthenticationData authenticationData )
      {
        // Failed logins are dropped, and the error and silent-login flag are never forwarded.
        if ( success && LoginEvent != null )
        {
          LoginEvent( loginService, authenticationData );
        }
      }

      private void OnLoggedOutEvent( bool success, ErrorHandling.Error error )
      {
        if ( success && LogoutEvent != null )
        {
          LogoutEvent( loginService );
        }
      }
    }
  }
}
