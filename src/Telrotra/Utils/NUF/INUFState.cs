/*
 * Declares a state that can be started, updated and stopped, with a priority and completion
 * tracking; its completed and cancelled events pass the state itself, so one handler can serve
 * many states.
 */
using System;

namespace Telrotra.Utils.NUF {

	public interface INUFState  {
		
		event Action<INUFState> StateCompletedEvent;
		event Action<INUFState> StateCancelledEvent;

		string StateType { get; }
		int Priority { get; }
		bool CanSetStartable { get; }
		bool CanStart { get; }
		bool IsRunning { get; }
		bool HasBeenCompleted { get; }

		void ForceCompletion();
		void ResetCompletion();
		void Start();
		void Update();
		void Stop();
	}
}
