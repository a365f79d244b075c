namespace Telrotra.Utils.NodeCore {

	/// <summary>
	/// Link connecting two states in a graph.
	/// </summary>
	public interface ILink {

		/// <summary>
		/// Rules and display data belong to the link; source and destination are the two states it
		/// connects.
		/// </summary>
		ILinkData Data { get; }
		IState Source { get; }
		IState Destination { get; }
	}
}
