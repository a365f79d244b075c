/*
 * TargetProviderTemplate wraps a serialized TargetProvider for a TargetDefinition asset.
 */
using System;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Entities
{
	[Serializable]
	public class TargetProviderTemplate : SerializedClass<TargetProvider>
	{
	}
}
