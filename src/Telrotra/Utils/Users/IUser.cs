/*
 * Declares a user profile with names, avatar, email, birth year, an image, three-valued relation
 * flags and saving into a data container; GetUserHandler and GetUserListHandler return one user or
 * a list of users together with a success flag.
 */
using Telrotra.Utils.Data;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Telrotra.Utils.Users
{
    public delegate void GetUserHandler (bool success, IUser user);
    public delegate void GetUserListHandler (bool success, System.Collections.Generic.List<IUser> users);
    /// <summary>
    /// TRUE is 0, so default(UserBoolValue), such as an unset field, reads as TRUE and not UNKNOWN.
    /// </summary>
    public enum UserBoolValue { TRUE = 0, FALSE = 1, UNKNOWN = 2 }

    public interface IUser
    {
        string FirstName { get; }
        string LastName { get; }
        string FullName { get; }
        string Gender { get; }
        string AvatarURL { get; }
        string ID { get; }
        string Email { get; }
        int BirthYear { get; }
        Texture2D Image { get; }
        UserBoolValue IsYou { get; }
        UserBoolValue IsFriend { get; }
        UserBoolValue IsBlocked { get; }
        bool IsFakeName { get; }

        IDataContainer Save(IDataContainer dataContainer);
        void Aggregate(IUser user);
        void SetIsYou(UserBoolValue isYou);
        void SetIsFriend(UserBoolValue isFriend);
        void SetIsBlocked(UserBoolValue isBlocked);
    }
}
