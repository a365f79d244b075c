namespace Telrotra.Utils.RuntimePermissions
{
  /// <summary>
  /// iOS Permission Service integration
  /// Currently available as simple wrapper, extend for iOS specific permission functionality
  /// </summary>
  public class iOSRuntimePermissionService : RuntimePermissionService
  {
  }

}
