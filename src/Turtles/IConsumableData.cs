using UnityEngine;

namespace Turtles {

	/// <summary>
	/// Interface for consumable data containers. Defines what properties a specific consumable has, such as the sound it makes, its icon and what it looks like.
	/// </summary>
	public interface IConsumableData {
		string AudioActionOnAddedInInventory { get; }
		string AudioOnDestroyed { get; }
		string AudioOnLiftoff { get; }
		ConsumeType ConsumeType { get; }
		Consumable Identifier { get; }
		Sprite Icon { get; }
		Sprite IconNoShadow { get; }
		GameObject Prefab { get; }
		GameObject AnimationContainerPrefab { get; }
		float EatTime { get; }
		/// <summary>
		/// Multiplier on the character's patience; 1 leaves it unchanged.
		/// </summary>
		float PatienceMultiplier { get; }
		GameObject OptionalAnimatedConsumptionEffects { get; }
		Vector3 ScaleInInventory { get; }
		/// <summary>
		/// Score multiplier; 1 leaves points unchanged.
		/// </summary>
		float ScoreMultiplier { get; }
		Vector3 ColliderSize { get; }
		Vector3 ColliderCenter { get; }
	}
}
