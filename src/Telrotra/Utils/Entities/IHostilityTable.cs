namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Tells which entity tags are hostile to each other.
	/// </summary>
	public interface IHostilityTable
	{
	}
}
