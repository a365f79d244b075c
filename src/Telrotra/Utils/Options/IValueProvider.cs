/*
 * Declares a generic holder of one value of type T that can be read and written.
 */
namespace Telrotra.Utils.Options {

	public interface IValueProvider<T> {
		
		T Value { get; set; }
	}
}
