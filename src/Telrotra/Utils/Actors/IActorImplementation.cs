namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// Marks a class that implements a specific kind of actor, offered where an
	/// ActorFactoryConfiguration names one.
	/// </summary>
	public interface IActorImplementation
	{
	}
}
