/*
 * Adds a list of values, AllValues, to a read-write value provider.
 */
using System.Collections.Generic;

namespace Telrotra.Utils.Options {

	public interface IToggledValueProvider<T> : IValueProvider<T> {

		List<T> AllValues { get; }
	}
}
