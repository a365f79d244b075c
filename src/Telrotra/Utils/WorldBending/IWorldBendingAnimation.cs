/*
 * Maps a time value to a 2D offset and a distance for world bending.
 */
using UnityEngine;

namespace Telrotra.Utils.WorldBending {

	public interface IWorldBendingAnimation{
		Vector2 GetOffset(float time);
		float GetDistance(float time);
	}
}
