namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A shake measured sideways and vertically only.
	/// </summary>
	public interface IDirectionalShake : IShake {
	}
}
