/*
 * Empty serializable base type for executors, wrapped by ExecutorTemplate.
 */
using System;

namespace Telrotra.Utils.Actors
{
	[Serializable]
	public abstract class Executor { }
}
