/*
 * Lists permissions that can be requested; NONE is -1, so LOCATION is 0 and CAMERA is 1.
 */
namespace Telrotra.Utils.RuntimePermissions {

	public enum MultiPlatformPermissions {
		NONE = -1,
		LOCATION,
		CAMERA,
	}
}
