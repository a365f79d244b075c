/*
 * Lists the four turtle names; Don is 0 and the default.
 */
namespace Turtles {

	public enum TurtleName {
		Don,
		Leo,
		Mike,
		Raph
	}
}
