/*
 * Milestone scope strings, used as the ConstantTag source for scope fields.
 */
namespace Turtles
{
	public class UpsightMilestones
	{
		public const string MORE_NICK_CLICK = "more_nick_click";

		public const string APP_START = "app_start";
		public const string APP_RESUME = "app_resume";
	}
}
