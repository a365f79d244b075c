namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A shake measured vertically only.
	/// </summary>
	public interface IVerticalShake : IShake {
	}
}
