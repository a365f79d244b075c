/*
 * Implements the runtime permission service on Android by delegating to a Java plugin object,
 * which the constructor creates from Unity's current activity. Cross-platform permission values
 * are cast by index onto AndroidPermissions, and the name is prefixed with "android.permission."
 * to form the system permission string. A request first records that string as a PlayerPrefs key.
 * Status checks use that key to tell a never-asked permission apart from one the plugin reports as
 * granted or permanently denied. Location service state, the settings screen and the OS API level
 * also come from plugin calls.
 */
using UnityEngine;
using UnityEngine.Android;

namespace Telrotra.Utils.RuntimePermissions
{
  /// <summary>
  /// Handles plugin for Android Permission System integration
  /// </summary>
  public class AndroidRuntimePermissionService : RuntimePermissionService
  {
    readonly AndroidJavaObject pluginInstance;
    // This must match what android system uses to identify permissions
    public enum AndroidPermissions
    {
      ACCESS_FINE_LOCATION,
      CAMERA,
      ACCESS_COARSE_LOCATION,
      ADD_VOICEMAIL,
      BODY_SENSORS,
      CALL_PHONE,
      GET_ACCOUNTS,
      PROCESS_OUTGOING_CALLS,
      READ_CALENDAR,
      READ_CALL_LOG,
      READ_CONTACTS,
      READ_EXTERNAL_STORAGE,
      READ_PHONE_STATE,
      READ_SMS,
      RECEIVE_MMS,
      RECEIVE_SMS,
      RECEIVE_WAP_PUSH,
      RECORD_AUDIO,
      SEND_SMS,
      USE_SIP,
      WRITE_CALENDAR,
      WRITE_CALL_LOG,
      WRITE_CONTACTS,
      WRITE_EXTERNAL_STORAGE
    }

    // Initializes and prepares the Plugin
    public AndroidRuntimePermissionService()
    {
      AndroidJavaClass UnityPlayer =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject activity =
        UnityPlayer.GetStatic<AndroidJavaObject>(
          "currentActivity"); // make sure we can get unity's current activity
      pluginInstance =
        new AndroidJavaObject("com.stickystudios.androidpermissions.main", activity);
    }

    public PermissionStatus GetAndroidPermissionStatus(AndroidPermissions perm)
    { 
      // Below API level 23 Android grants permissions at install time, so no runtime check is
      // made.
      if (GetAPILevel() < 23)
        return PermissionStatus.GRANTED;
      string perString = "android.permission." + perm.ToString();
      // Example: CAMERA becomes "android.permission.CAMERA". With no PlayerPrefs key it was never
      // requested here, so it is UNDETERMINED and the plugin is not consulted.
      if (!PlayerPrefs.HasKey(perString)) // never asked permission - could be first time, can ask
        return PermissionStatus.UNDETERMINED;
      else
      {
        if (pluginInstance.Call<bool>("CheckPermissionStatus", perString))
          return PermissionStatus.GRANTED;
        else if (pluginInstance.Call<bool>("CheckPermissionDeniedForever", perString))
          return PermissionStatus.DENIED;
      }
      // The permission was requested but is neither granted nor permanently denied, so it can be
      // asked again.
      return PermissionStatus.UNDETERMINED;
    }

    public void RequestAndroidPermission(AndroidPermissions perm)
    {
      string perString = "android.permission." + perm.ToString();
      // The key is saved before the request, so later status checks know it was asked whatever the
      // user answers.
      PlayerPrefs.SetInt(perString, 1);
      PlayerPrefs.Save();
      pluginInstance.Call("RequestPermission", perString);
    }

    public void LaunchChildActivityAttempt(string activityPath)
    {
      pluginInstance.Call("StartActivityIntentFromPath", activityPath);
    }

    public override bool AreLocationServicesEnabled
    {
      get {  return pluginInstance.Call<bool>("CheckLocationServiceStatus"); }
    }


    public override PermissionStatus GetPermissionStatus(MultiPlatformPermissions perm)
    {
      // This relies on matching declaration order: LOCATION (0) maps to ACCESS_FINE_LOCATION and
      // CAMERA (1) maps to CAMERA.
      var androidPerm = (AndroidPermissions) perm;
      return GetAndroidPermissionStatus(androidPerm);
    }

    public override void RequestPermission(MultiPlatformPermissions perm)
    {
      var androidPerm = (AndroidPermissions) perm;
      RequestAndroidPermission(androidPerm);
    }

    public override void ShowAppSpecificSettings()
    {
      pluginInstance.Call("ShowSettingsForThisApp");
    }

    public override int GetAPILevel()
    {
      return pluginInstance.Call<int>("GetOsApiLevel");
    }
  }
}
