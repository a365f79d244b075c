namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// The parts an actor was built from: its objects, configuration, brain, constructors,
	/// executors and infos.
	/// </summary>
	public interface IActorComponents
	{
	}
}
