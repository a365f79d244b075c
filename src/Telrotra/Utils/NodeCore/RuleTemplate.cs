/*
 * A serializable SerializedClass typed to Rule that adds no members.
 */
using System;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.NodeCore
{
	[Serializable]
	public class RuleTemplate : SerializedClass<Rule>
	{
	}
}
