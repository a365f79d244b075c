namespace Telrotra.Utils.NodeCore {

	/// <summary>
	/// Interactor component responsible for executing an action on a state.
	/// </summary>
	public interface IStateActionInteractor {

		/// <summary>
		/// Both calls are asynchronous and finish by invoking the callback, so actions such as
		/// animations can take several frames.
		/// </summary>
		void StartAction(System.Action onCompleteCallback);
		void StopAction(System.Action onCompleteCallback);
	}
}
