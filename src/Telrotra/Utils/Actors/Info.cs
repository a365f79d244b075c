/*
 * Empty serializable base type for infos such as BiomechanicStateInfo.
 */
using System;

namespace Telrotra.Utils.Actors
{
	[Serializable]
	public abstract class Info
	{
	}
}
