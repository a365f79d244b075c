/*
 * Serializable SerializedClass wrapper for storing Info subclasses like BiomechanicStateInfo.
 */
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Actors
{
	[System.Serializable]
	public class InfoTemplate : SerializedClass<Info>
	{
	}
}
