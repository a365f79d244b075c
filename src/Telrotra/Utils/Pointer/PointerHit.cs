namespace Telrotra.Utils.Pointer {

	/// <summary>
	/// What a pointer points at, as IPointer holds it.
	/// </summary>
	public class PointerHit {
	}
}
