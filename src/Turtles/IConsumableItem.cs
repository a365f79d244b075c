/*
 * Declares a consumable item that tweens toward a target transform with a destination type, a tag
 * and an optional callback, can add callbacks by remaining tween time, can be reparented with or
 * without offsets, and can be disposed, with audio by default, or destroyed.
 */
using System;
using UnityEngine;

namespace Turtles {

	/// <summary>
	/// Interface for consumable items.
	/// </summary>
	public interface IConsumableItem
    {

		IConsumableData ConsumableData { get; }
		float TotalTweenDuration { get; }
		void GoTowards(Transform target, TweenDestinationType destinationType, string tag, Action callback = null, bool alsoTweenRotation = false);
		void SetParentAndPosition(Transform parent);
		void SetParentAndPosition(Transform parent, Vector3 positionalOffset, Quaternion rotationalOffset);
		void AddTweenCallback(float RemainingTime, Action callback);
		void Dispose(bool playAudio = true);
		void Destroy();
    }
}
