using Telrotra.Utils.Misc;
using UnityEngine;

namespace Telrotra.Utils.Tracking {

	/// <summary>
	/// Interface for game action trackers, responsible for logging a stat today, all time etc. when a specific game event occurs.
	/// </summary>
	public interface ITrackGameEvent
	{
		/// <summary>
		/// Lower-case name; implementers must match it exactly.
		/// </summary>
		bool isListening { get; }

		/// <summary>
		/// Bind to the specified game event tracker and designate any thresholds that must be hit for the trackers to be triggered.
		/// See handlers in specified implementation of ITrackGameEvent for actual response to the event. 
		/// </summary>
		void StartListening ();

		/// <summary>
		/// Unbind from the specified game event tracker.
		/// </summary>
		void StopListening ();

		/// <summary>
		/// Separate from StopListening, which only unbinds and can be followed by StartListening
		/// again.
		/// </summary>
		void Destroy ();
	}

}
