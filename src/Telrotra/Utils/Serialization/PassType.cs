/*
 * Lists three pass filters, Any, Exposed and Unexposed; Any is 0 and the default.
 */
namespace Telrotra.Utils.Serialization
{
	public enum PassType
	{
		Any,
		Exposed,
		Unexposed
	}
}
