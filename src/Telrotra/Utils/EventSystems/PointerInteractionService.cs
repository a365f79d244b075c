using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// The ray and spot pointers that take part in UI interaction, with whether each is pressed.
	/// A pointer reports itself every frame it moves or changes; the PointerInteractionInputModule
	/// turns what is reported into pointer events.
	/// </summary>
	public class PointerInteractionService : IService
	{
		private readonly Dictionary<int, PointerInteractionEventData> pointers = new Dictionary<int, PointerInteractionEventData>();
		private readonly HashSet<int> pressedPointers = new HashSet<int>();

		public IEnumerable<PointerInteractionEventData> Pointers
		{
			get { return pointers.Values; }
		}

		/// <summary>
		/// Adds the pointer, or replaces the data of the pointer with the same pointerId.
		/// </summary>
		public void UpdatePointer(PointerInteractionEventData data, bool pressed)
		{
			pointers[data.pointerId] = data;
			if (pressed)
			{
				pressedPointers.Add(data.pointerId);
			}
			else
			{
				pressedPointers.Remove(data.pointerId);
			}
		}

		public void RemovePointer(int pointerId)
		{
			pointers.Remove(pointerId);
			pressedPointers.Remove(pointerId);
		}

		public bool IsPressed(int pointerId)
		{
			return pressedPointers.Contains(pointerId);
		}
	}
}
