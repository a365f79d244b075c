namespace Telrotra.Utils.Options {

	/// <summary>
	/// Interface for value providers with defined min and max bounds.
	/// </summary>
	public interface IRangedValueProvider<T> : IValueProvider<T> {

		T Min { get; }
		T Max { get; }
	}
}
