/*
 * Declares a user service that fetches the current user, other users and playing friends
 * asynchronously, each with a cached version read synchronously, and creates or updates users
 * locally; ignoreCache defaults to false on all three fetches.
 */
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Services;
using UnityEngine;
using System.Collections.Generic;

namespace Telrotra.Utils.Users
{
    public delegate void InviteFriendsHandler(bool success, List<string> invitedFriends);

    /// <summary>
    /// Service responsible for fetching users from the server. Also responsible for building up a local cache to save server queries later on.
    /// </summary>
    public interface IUserService : IService {

        ILoginService LoginService { get; }

        void GetCurrentUser(GetUserHandler callback, bool ignoreCache = false);
        IUser GetCachedCurrentUser();
        void GetUser(string userID, GetUserHandler callback, bool ignoreCache = false);
        IUser GetCachedUser(string userID);
        void GetPlayingFriends(GetUserListHandler callback, bool ignoreCache = false);
        List<IUser> GetCachedPlayingFriends();
        void InviteFriends(InviteFriendsHandler callback);
        /// <summary>
        /// Only userID is required; other fields default to empty strings, birth year -1, UNKNOWN
        /// flags and a null image.
        /// </summary>
        IUser UpdateOrCreateUser(string userID, string firstName = "", string avatarURL = "", string lastName = "", string gender = "", string email = "", int birthYear = -1, UserBoolValue isYou = UserBoolValue.UNKNOWN, UserBoolValue isFriend = UserBoolValue.UNKNOWN, UserBoolValue isBlocked = UserBoolValue.UNKNOWN, Texture2D image = null);

        void Save();
    }
}
