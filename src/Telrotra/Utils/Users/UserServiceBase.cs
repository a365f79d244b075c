/*
 * Shared logic for a user service that fetches users through three abstract Perform methods and
 * keeps a cache in memory and in a persisted data packet. Requests for the current user, a user by
 * id or the playing friends are answered from the cache unless ignoreCache is set. Otherwise
 * callbacks are queued, only one fetch of each kind runs at a time, and all waiting callbacks run
 * when it completes. Users enter the cache through CacheUser, which merges them by id, tracks
 * which user is "you", writes each one into userData under its id and saves the packet.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Telrotra.Utils.Users
{
  public abstract class UserServiceBase : IUserService
  {
    private GlobalEvents globalEvents;
    private LocalDataManager localDataManager;

    private DataPacket userData;
    private List<GetUserHandler> getCurrentUserCallbacks = new List<GetUserHandler>();
    private bool isGettingCurrentUser;
    protected IUser currentUser;

    private Dictionary<String, List<GetUserHandler>> getUserCallbacks = new Dictionary<string, List<GetUserHandler>>();
    private bool isGettingUser;
    private string gettingUserID;
    private List<IUser> cachedUsers;

    private List<GetUserListHandler> getPlayingFriendsCallbacks = new List<GetUserListHandler>();
    private bool isGettingPlayingFriends;
    private bool hasCachedPlayingFriends;
    private List<IUser> cachedPlayingFriends;

    public abstract ILoginService LoginService { get; }

    public abstract void InviteFriends(InviteFriendsHandler callback);

    protected UserServiceBase( GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager )
    {
      this.globalEvents = globalEvents;
      this.userData = userData;
      this.localDataManager = localDataManager;
      this.cachedUsers = new List<IUser>();
      this.cachedPlayingFriends = new List<IUser>();

      // Only the saved current user is loaded at startup, and only when both the currentUserID key
      // and that user's entry exist. If that entry has IsYou TRUE, CacheUser makes it currentUser
      // again.
      if ( userData.ContainsKey( "currentUserID" ) && userData.ContainsKey( userData.GetString( "currentUserID", "" ) ) )
      {
        IUser savedCurrentUser = new User( userData.GetDataContainer( userData.GetString( "currentUserID", "" ) ) );
        CacheUser( savedCurrentUser );
      }
    }

    #region IUserService methods
    public void GetCurrentUser( GetUserHandler callback, bool ignoreCache = false )
    {
      if ( !ignoreCache && currentUser != null )
      {
        callback( true, currentUser );
        return;
      }

      getCurrentUserCallbacks.Add( callback );

      // While a fetch is running, later callers only join the queue. For example, three calls in a
      // row start one PerformGetCurrentUser, and all three callbacks run in OnGetCurrentUser.
      if ( !isGettingCurrentUser )
      {
        isGettingCurrentUser = true;

        PerformGetCurrentUser( OnGetCurrentUser );
      }
    }

    public IUser GetCachedCurrentUser()
    {
      return currentUser;
    }

    public void GetUser( string userID, GetUserHandler callback, bool ignoreCache = false )
    {
      if ( !ignoreCache )
      {
        IUser savedUser = GetCachedUser( userID );
        if ( savedUser != null )
        {
          callback( true, savedUser );

          return;
        }
      }

      // Callbacks are grouped per id. Only one id is fetched at a time, and other ids wait in
      // getUserCallbacks until OnGetUser starts them.
      List<GetUserHandler> callbacks = new List<GetUserHandler>();
      if ( getUserCallbacks.ContainsKey( userID ) )
      {
        callbacks = getUserCallbacks[userID];
      }
      else
      {
        getUserCallbacks.Add( userID, callbacks );
      }

      callbacks.Add( callback );

      if ( !isGettingUser )
      {
        isGettingUser = true;
        gettingUserID = userID;
        PerformGetUser( userID, OnGetUser );
      }
    }

    public IUser GetCachedUser( string userID )
    {
      foreach ( IUser user in cachedUsers )
      {
        if ( user.ID == userID )
        {
          return user;
        }
      }

      return null;
    }

    /// <summary>
    /// Compares first names only and returns the first hit, so users sharing a first name cannot be
    /// told apart here.
    /// </summary>
    public IUser GetCachedUserByName( string username )
    {
      foreach ( IUser user in cachedUsers )
      {
        if ( user.FirstName == username )
        {
          return user;
        }
      }

      return null;
    }

    public IUser GetCachedUserByEmail( string email )
    {
      foreach ( IUser user in cachedUsers )
      {
        if ( user.Email == email )
        {
          return user;
        }
      }

      return null;
    }

    public IUser[] GetCachedUsers()
    {
      // Returns a new array, so changing it leaves the cache list untouched; the user objects
      // themselves are shared.
      return cachedUsers.ToArray();
    }

    public void GetPlayingFriends( GetUserListHandler callback, bool ignoreCache = false )
    {
      if ( !ignoreCache && hasCachedPlayingFriends && cachedPlayingFriends != null )
      {
        callback( true, cachedPlayingFriends );

        return;
      }

      getPlayingFriendsCallbacks.Add( callback );

      if ( !isGettingPlayingFriends )
      {
        isGettingPlayingFriends = true;

        PerformGetPlayingFriends( OnGetPlayingFriends );
      }
    }

    public List<IUser> GetCachedPlayingFriends()
    {
      return cachedPlayingFriends;
    }

    public IUser UpdateOrCreateUser( string userID, string firstName = "", string avatarURL = "", string lastName = "", string gender = "",
      string email = "", int birthYear = -1, UserBoolValue isYou = UserBoolValue.UNKNOWN, UserBoolValue isFriend = UserBoolValue.UNKNOWN, UserBoolValue isBlocked = UserBoolValue.UNKNOWN,
      Texture2D image = null )
    {
      if ( string.IsNullOrEmpty( userID ) )
      {
        throw new ArgumentNullException( "userID cannot be null or empty." );
      }

      // For an existing user no placeholder is generated. Its first name stays empty, so Aggregate
      // keeps the cached name and fake flag.
      IUser updatingUser = GetCachedUser( userID );

      IUser newuser = new User( userID, firstName, lastName, gender, avatarURL, email,
        birthYear, isYou, isFriend, isBlocked, image, updatingUser == null );

      // The existing user is merged in place and its entry is written and saved here directly
      // rather than through CacheUser, so the current-user checks there are skipped.
      if ( updatingUser != null )
      {
        updatingUser.Aggregate( newuser );
        updatingUser.Save( userData.GetDataContainer( updatingUser.ID, new DataContainer() ) );
        localDataManager.Save( userData );
        return updatingUser;
      }
      else
      {
        CacheUser( newuser );
        return newuser;
      }
    }

    public void Save()
    {
      // Re-caches every user and saves to disk only on the last one, so the packet is written
      // once; with no cached users nothing is saved.
      for ( int i = 0; i < cachedUsers.Count; i++ )
      {
        IUser user = cachedUsers[i];
        CacheUser( user, i == cachedUsers.Count - 1 );
      }
    }
    #endregion

    private void OnGetCurrentUser( bool success, IUser user )
    {
      // Cleared before callbacks run, so a callback may start a new fetch.
      isGettingCurrentUser = false;

      if ( success )
      {
        CacheUser( user );
      }


      // Copy, then clear, so callbacks added during invocation wait for the next fetch instead of
      // changing the list being iterated.
      List<GetUserHandler> callbacksToInvoke = new List<GetUserHandler>( getCurrentUserCallbacks );
      getCurrentUserCallbacks.Clear();

      foreach ( GetUserHandler toInvoke in callbacksToInvoke )
      {
        // Callbacks receive currentUser, which CacheUser updates only when the fetched user has
        // IsYou TRUE. Otherwise, or on failure, they get the earlier value, possibly null.
        toInvoke( success, currentUser );
      }
    }

    private void OnGetUser( bool success, IUser user )
    {
      isGettingUser = false;

      if ( success )
      {
        CacheUser( user );
      }

      List<GetUserHandler> callbacksToInvoke = new List<GetUserHandler>();
      if ( getUserCallbacks.ContainsKey( gettingUserID ) )
      {
        callbacksToInvoke = getUserCallbacks[gettingUserID];
        getUserCallbacks.Remove( gettingUserID );
      }

      foreach ( GetUserHandler getUserCallback in callbacksToInvoke )
      {
        // Success is judged by whether a user came back, not by the success flag.
        getUserCallback( user != null, user );
      }

      // Moves on to the first remaining id in the dictionary's key order. The isGettingUser check
      // leaves in place any fetch that a callback has already started.
      if ( !isGettingUser && getUserCallbacks.Count > 0 )
      {
        string nextUserID = new List<string>( getUserCallbacks.Keys )[0];
        isGettingUser = true;
        gettingUserID = nextUserID;
        PerformGetUser( nextUserID, OnGetUser );
      }
    }

    private void OnGetPlayingFriends( bool success, List<IUser> users )
    {
      isGettingPlayingFriends = false;

      if ( success )
      {
        List<IUser> updatedCachedUsers = new List<IUser>();

        foreach ( IUser user in users )
        {
          // Each friend goes through CacheUser, so the list holds the shared merged instances, and
          // each call saves to disk.
          updatedCachedUsers.Add( CacheUser( user ) );
        }

        cachedPlayingFriends = updatedCachedUsers;
        hasCachedPlayingFriends = true;
      }

      List<GetUserListHandler> pfCallbacksToInvoke = new List<GetUserListHandler>( getPlayingFriendsCallbacks );
      getPlayingFriendsCallbacks.Clear();

      foreach ( GetUserListHandler toInvoke in pfCallbacksToInvoke )
      {
        // On failure callbacks receive the previous list, which may be empty.
        toInvoke( success, cachedPlayingFriends );
      }

      // Raised after every completion, successful or not.
      PlayingFriendsUpdatedEvent updatedEvent = new PlayingFriendsUpdatedEvent( cachedPlayingFriends );
      globalEvents.Invoke( updatedEvent );
    }

    protected IUser CacheUser( IUser user, bool saveToDisk = true )
    {
      if ( user.IsYou == UserBoolValue.TRUE )
      {
        if ( userData.ContainsKey( "currentUserID" ) )
        {
          // When a different user becomes "you", the whole userData packet, the user cache and the
          // friends cache from the previous account are dropped.
          if ( userData.GetString( "currentUserID", "" ) != user.ID )
          {
            userData.Clear();
            cachedUsers.Clear();
            cachedPlayingFriends.Clear();
            hasCachedPlayingFriends = false;
          }
        }

        userData.Set( "currentUserID", user.ID );
        currentUser = user;
      }

      // Needed because the loop below appends only when it reaches the last index without a match.
      if ( cachedUsers.Count == 0 )
      {
        cachedUsers.Add( user );
      }
      else
      {
        for ( int i = 0; i < cachedUsers.Count; i++ )
        {
          if ( cachedUsers[i].ID == user.ID )
          {
            // Merges into the cached instance and continues with it, so callers get the shared
            // object rather than the one passed in.
            cachedUsers[i].Aggregate( user );
            user = cachedUsers[i];
            break;
          }
          else if ( i == cachedUsers.Count - 1 )
          {
            cachedUsers.Add( user );
          }
        }
      }

      // Fetches or creates this id's entry in the packet and overwrites it with the merged user.
      user.Save( userData.GetDataContainer( user.ID, new DataContainer() ) );

      if ( saveToDisk )
      {
        localDataManager.Save( userData );
      }

      return user;
    }

    protected abstract void PerformGetUser( string userId, GetUserHandler callback );
    protected abstract void PerformGetCurrentUser( GetUserHandler callback );
    protected abstract void PerformGetPlayingFriends( GetUserListHandler callback );
  }
}
