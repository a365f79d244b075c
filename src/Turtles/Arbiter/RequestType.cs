/*
 * Lists request kinds; Chilling is 0 and so is the enum default.
 */
namespace Turtles.Arbiter {

	public enum RequestType {
		Chilling,
		DesireConsumable,
		ForcedDesireConsumable
	}
}
