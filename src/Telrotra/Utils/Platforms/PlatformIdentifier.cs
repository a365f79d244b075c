/*
 * Answers platform checks with true only for Android and Mobile, and false for any other platform.
 */
namespace Telrotra.Utils.Platforms
{
	public static class PlatformIdentifier
	{
		public static bool Is(Platform platform)
		{
			if (platform == Platform.Android)
				return true;
			if (platform == Platform.Mobile)
				return true;

			return false;
		}
	}
}
