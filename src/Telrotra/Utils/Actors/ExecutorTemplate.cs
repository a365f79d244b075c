/*
 * Serializable SerializedClass wrapper for storing Executor subclasses in assets.
 */
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Actors
{
	[System.Serializable]
	public class ExecutorTemplate : SerializedClass<Executor>
	{
	}
}
