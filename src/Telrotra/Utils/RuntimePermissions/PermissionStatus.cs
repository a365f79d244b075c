/*
 * Lists permission outcomes; UNDETERMINED is 0 and so is the enum's default value.
 */
namespace Telrotra.Utils.RuntimePermissions {

    public enum PermissionStatus {
        UNDETERMINED,
        GRANTED,
        DENIED
    }
}
