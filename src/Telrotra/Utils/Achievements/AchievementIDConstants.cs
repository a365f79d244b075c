/*
 * String constants for achievement IDs, including a shared "None" value.
 */
using Telrotra.Utils.Attributes;

namespace Telrotra.Utils.Achievements
{
	public class AchievementIDConstants
	{
		public const string NONE = "None";
	}
}
