/*
 * Serializable wrapper that stores a Constructor subclass via SerializedClass.
 */
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Actors
{
	[System.Serializable]
	public class ConstructorTemplate : SerializedClass<Constructor>
	{
	}
}
