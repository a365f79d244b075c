using System;
using Telrotra.Utils.Flow;
using UnityEngine;

namespace Turtles {

	/// <summary>
	/// Interface for level managers. Defines functionality such as time measurement.
	/// </summary>
	public interface ILevelManager : IScopedService {

		event Action LevelManagerStoppedRunningEvent;
		event Action LevelManagerStartedRunningEvent;

		bool            IsRunning { get; }
		string          PlayerActorType { get; }

		void StartCountingTime();
		void ResumeCountingTime();
		void PauseCountingTime();
		/// <summary>
		/// Registered elements are reset by ResetLevelData.
		/// </summary>
		void RegisterResettableSceneElement( IResettableSceneElement resettableSceneElement );
		void ResetLevelData();
	}
}
