using UnityEngine;

namespace Turtles {

	/// <summary>
	/// Interface for scene elements whose state is reset upon level start.
	/// </summary>
	public interface IResettableSceneElement {

		void Reset();
	}

}
