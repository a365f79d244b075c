/*
 * Lists tween target kinds; Surface is 0, so an unset value reads as Surface.
 */
namespace Turtles {

	public enum TweenDestinationType {
		Surface,
		Turtle,
		Undefined
	}
}
