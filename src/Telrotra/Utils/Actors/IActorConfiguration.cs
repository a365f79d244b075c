namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// The data an actor is set up from, such as an ActorFactoryConfiguration asset.
	/// </summary>
	public interface IActorConfiguration
	{
	}
}
