namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Something attached to an entity to extend it, looked up on the entity by its type.
	/// </summary>
	public interface IDecorator
	{
	}
}
