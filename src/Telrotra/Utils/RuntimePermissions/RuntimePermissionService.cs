using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Telrotra.Utils.RuntimePermissions
{
  /// <summary>
  /// Escaped multiplatform permissions
  /// </summary>
  public enum MultiPlatformPermissions
  {
    // Strings of enums do not matter here, only index. 
    NONE = -1,
    /// <summary>
    /// Values are cast to AndroidPermissions by number, so each entry's position decides the
    /// Android permission.
    /// </summary>
    LOCATION,
    CAMERA,
    // Do not make any changes below without editing accordingly to ES.Android
  }

  public enum PermissionStatus
  {
    GRANTED,
    DENIED,
    UNDETERMINED
  }
  /// <summary>
  /// Defines permission service interface (runtime permissions)
  /// </summary>
  public class RuntimePermissionService : IService
  {
    /// <summary>
    /// The defaults report everything as enabled and granted, and requests do nothing. The iOS
    /// service inherits these unchanged.
    /// </summary>
    public virtual bool AreLocationServicesEnabled => true; 

    public virtual PermissionStatus GetPermissionStatus(MultiPlatformPermissions perm)
    {
      return PermissionStatus.GRANTED;
    }

    public virtual void RequestPermission(MultiPlatformPermissions perm) {}

    public virtual void ShowAppSpecificSettings()  {}

    public virtual int GetAPILevel()
    {
      // 0 means no OS level is known.
      return 0;
    }
  }
}
