namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A shake measured sideways only.
	/// </summary>
	public interface IHorizontalShake : IShake {
	}
}
