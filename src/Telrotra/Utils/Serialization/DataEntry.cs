namespace Telrotra.Utils.Serialization
{
	/// <summary>
	/// One data entry as the data browser lists it; the drawers receive it, and no member of it is
	/// read yet.
	/// </summary>
	public class DataEntry
	{
	}
}
