/*
 * Holds a user profile: names, normalised gender, avatar link, id, email, birth year, three
 * tri-state relationship flags and an optional texture. A User can be built from arguments or from
 * a saved data container, and Save writes it back out. Aggregate merges in another instance with
 * the same id, and empty, -1 or UNKNOWN values in the other user leave the existing ones in place.
 * Gender is normalised to "f", "m" or "u" on every assignment. A missing first name can be filled
 * with a random placeholder that is flagged as fake.
 */
using System;
using System.Text;
using Telrotra.Utils.Data;
using UnityEngine;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Users
{
  public class User : IUser
  {
    /// <summary>
    /// -1 marks an unknown birth year; Aggregate treats -1 in the other user as no value.
    /// </summary>
    private int birthYear = -1;

    // IUser START
    public string FirstName { get { return firstName; } }
    public string LastName { get { return lastName; } }
    /// <summary>
    /// With an empty last name this still ends in a space, e.g. "Ann" and "" give "Ann ".
    /// </summary>
    public string FullName { get { return firstName + " " + lastName; } }
    public string Gender { get { return gender; } }
    public string AvatarURL { get { return avatarURL; } }
    public string ID { get { return id; } }
    public string Email { get { return email; } }
    public int BirthYear { get { return birthYear; } }
    public UserBoolValue IsYou { get { return isYou; } }
    public UserBoolValue IsFriend { get { return isFriend; } }
    public UserBoolValue IsBlocked { get { return isBlocked; } }
    public bool IsFakeName { get { return isFakeName; } }
    public Texture2D Image { get { return image; } }
    // IUser END

    private string firstName;
    private string lastName;
    /// <summary>
    /// The value must not be null, since ToLower is called on it.
    /// </summary>
    private string gender
    {
        get { return _gender; }
        set
        {
            string val = value.ToLower();
            // Female words are tested first because "female" and "woman" contain "male" and "man".
            // For example, "Female" gives "f", "BOY" gives "m", and "" or "other" gives "u".
            if ( val == "f" || val.Contains( "female" ) || val.Contains( "woman" ) || val.Contains( "girl" ) )
            {
                _gender = "f";
            }
            else if ( val == "m" || val.Contains( "male" ) || val.Contains( "man" ) || val.Contains( "boy" ) )
            {
                _gender = "m";
            }
            else
            {
                _gender = "u";
            }
        }
    }
    private string _gender;
    private string avatarURL;
    private string id;
    private string email;
    private UserBoolValue isYou;
    private UserBoolValue isFriend;
    private UserBoolValue isBlocked;
    private bool isFakeName;
    private Texture2D image;

    public User( string id, string firstName, string lastName = "", string gender="u", string avatarURL = "", string email = "",
      int birthYear = -1, UserBoolValue isYou = UserBoolValue.UNKNOWN, UserBoolValue isFriend = UserBoolValue.UNKNOWN, UserBoolValue isBlocked = UserBoolValue.UNKNOWN, 
      Texture2D image = null, bool generateNameIfEmpty=true )
    {
      // An empty id is only logged, so the object is still built.
      if ( string.IsNullOrEmpty( id ) )
      {
        LogUtil.Error( "[Data]", this, "Used created with id null or empty!" );
      }
      this.firstName = firstName;
      this.lastName = lastName;
      this.gender = gender;
      this.avatarURL = avatarURL;
      this.id = id;
      this.email = email;
      this.birthYear = birthYear;
      this.isYou = isYou;
      this.isFriend = isFriend;
      this.isBlocked = isBlocked;
      this.image = image;
      // Must come after the gender assignment, because the placeholder list is chosen by gender;
      // e.g. "woman" draws from the female names.
      if ( generateNameIfEmpty && string.IsNullOrEmpty( this.firstName ) )
      {
        this.firstName = GenerateFakeName();
        this.isFakeName = true;
      }
    }

    /// <summary>
    /// Every field falls back to a default when its key is missing. Unlike the other constructor,
    /// this one never generates a name, and the image is not restored because Save does not write
    /// it.
    /// </summary>
    public User( IDataContainer dataContainer )
    {
      this.firstName = dataContainer.GetString( "firstName", "" );
      this.lastName = dataContainer.GetString( "lastName", "" );
      // A missing key gives "", which the setter turns into "u".
      this.gender = dataContainer.GetString( "gender", "" );
      this.avatarURL = dataContainer.GetString( "avatarURL", "" );
      this.id = dataContainer.GetString( "id", "" );
      this.email = dataContainer.GetString( "email", "" );
      this.birthYear = dataContainer.GetInt( "birthYear", -1 );
      this.isYou = ParseSavedBoolValue( "isYou", dataContainer );
      this.isFriend = ParseSavedBoolValue( "isFriend", dataContainer );
      this.isBlocked = ParseSavedBoolValue( "isBlocked", dataContainer );
      this.isFakeName = dataContainer.GetBool( "isFakeName", false );

      if ( string.IsNullOrEmpty( id ) )
      {
        LogUtil.Error( "[Data]", this, "Used created with id null or empty!" );
      }
    }

    /// <summary>
    /// Flags are written as enum names via ToString and read back by ParseSavedBoolValue. The same
    /// container is returned so the caller can keep using it.
    /// </summary>
    public virtual IDataContainer Save( IDataContainer dataContainer )
    {
      dataContainer.Set( "firstName", firstName );
      dataContainer.Set( "lastName", lastName );
      dataContainer.Set( "gender", gender );
      dataContainer.Set( "avatarURL", avatarURL );
      dataContainer.Set( "id", id );
      dataContainer.Set( "email", email );
      dataContainer.Set( "birthYear", birthYear );
      dataContainer.Set( "isYou", isYou.ToString() );
      dataContainer.Set( "isFriend", isFriend.ToString() );
      dataContainer.Set( "isBlocked", isBlocked.ToString() );
      dataContainer.Set( "isFakeName", isFakeName );
      return dataContainer;
    }

    /// <summary>
    /// Empty values will not override
    /// </summary>
    public virtual void Aggregate( IUser user )
    {
      // Mismatched ids throw before any field changes.
      if ( user.ID != this.id )
      {
        throw new InvalidOperationException( "Attempting to aggregate 2 users with different id's! this: " + this.id + ", other: " + user.ID );
      }

      // A fake first name from the other user never replaces this one.
      firstName = string.IsNullOrEmpty( user.FirstName ) || user.IsFakeName ? firstName : user.FirstName;
      lastName = string.IsNullOrEmpty( user.LastName ) ? lastName : user.LastName;
      // When the other user is a User its gender is never empty, so its value, even "u", replaces
      // this one.
      gender = string.IsNullOrEmpty( user.Gender ) ? gender : user.Gender;
      avatarURL = string.IsNullOrEmpty( user.AvatarURL ) ? avatarURL : user.AvatarURL;
      email = string.IsNullOrEmpty( user.Email ) ? email : user.Email;
      birthYear = user.BirthYear == -1 ? birthYear : user.BirthYear;
      isYou = user.IsYou != UserBoolValue.UNKNOWN ? user.IsYou : isYou;
      isFriend = user.IsFriend != UserBoolValue.UNKNOWN ? user.IsFriend : isFriend;
      isBlocked = user.IsBlocked != UserBoolValue.UNKNOWN ? user.IsBlocked : isBlocked;
      isFakeName = string.IsNullOrEmpty( user.FirstName ) ? this.IsFakeName : user.IsFakeName;
      image = user.Image == null ? image : user.Image;
    }

    public void SetIsYou( UserBoolValue isYou )
    {
      this.isYou = isYou;
    }

    public void SetIsFriend( UserBoolValue isFriend )
    {
      this.isFriend = isFriend;
    }

    public void SetIsBlocked( UserBoolValue isBlocked )
    {
      this.isBlocked = isBlocked;
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine( "firstName: " + firstName );
      sb.AppendLine( "lastName: " + lastName );
      sb.AppendLine( "FullName: " + FullName );
      sb.AppendLine( "gender: " + gender );
      sb.AppendLine( "avatarURL: " + avatarURL );
      sb.AppendLine( "id: " + id );
      sb.AppendLine( "email: " + email );
      sb.AppendLine( "birthYear: " + birthYear );
      sb.AppendLine( "isYou: " + isYou );
      sb.AppendLine( "isFriend: " + isFriend );
      sb.AppendLine( "isBlocked: " + isBlocked );
      sb.AppendLine( "isFakeName: " + isFakeName.ToString() );
      sb.AppendLine( "image: " + image );
      return sb.ToString();
    }

    /// <summary>
    /// A missing or empty value gives UNKNOWN, and the literals "true" and "false" are accepted.
    /// Names written by Save, such as "TRUE", go through Enum.Parse, which throws ArgumentException
    /// for any other text.
    /// </summary>
    private UserBoolValue ParseSavedBoolValue( string key, IDataContainer dataContainer )
    {
      string savedvalue = dataContainer.GetString( key, "" );
      if ( string.IsNullOrEmpty( savedvalue ) )
      {
        return UserBoolValue.UNKNOWN;
      }
      else if ( savedvalue == "true" )
      {
        return UserBoolValue.TRUE;
      }
      else if ( savedvalue == "false" )
      {
        return UserBoolValue.FALSE;
      }
      else
      {
        return (UserBoolValue)Enum.Parse( typeof( UserBoolValue ), savedvalue );
      }
    }

    /// <summary>
    /// Gender is already normalised here, so only "f" draws from the woman list; "m" and "u" use
    /// the man list.
    /// </summary>
    private string GenerateFakeName()
    {
      string[] manFirstNames = new string[] {
      "James", "John", "Robert", "Michael", "William", "David", "Richard", "Charles", "Joseph", "Thomas", "Christopher", "Daniel", "Paul", "Mark", "Donald", "George", "Kenneth",
      "Steven", "Edward", "Brian", "Ronald", "Anthony", "Kevin", "Jason", "Jeff"
      };
      string[] womanFirstNames = new string[] {
      "Mary", "Patricia", "Linda", "Barbara", "Elizabeth", "Jennifer", "Maria", "Susan", "Margaret", "Dorothy", "Lisa", "Nancy", "Karen",
      "Betty", "Helen", "Sandra", "Donna", "Carol", "Ruth", "Sharon", "Michelle", "Laura", "Sarah", "Kimberly", "Deborah"
      };

      if ( gender != "f" && gender != "F" )
      {
        // The int overload of Random.Range excludes the upper bound, so the index stays within the
        // array.
        return manFirstNames[UnityEngine.Random.Range( 0, manFirstNames.Length )];
      }
      else
      {
        return womanFirstNames[UnityEngine.Random.Range( 0, womanFirstNames.Length )];
      }
    }
  }
}
