namespace Telrotra.Utils.Misc
{
	/// <summary>
	/// Marks a piece of information that an InfoComponents container can hold.
	/// </summary>
	public interface IInfoComponent
	{
	}
}
