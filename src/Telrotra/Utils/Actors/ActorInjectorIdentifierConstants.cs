namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// The identifiers under which ActorFactory binds an actor's parts in its injector, offered
	/// where a constructor's binding identifier is chosen in the inspector.
	/// </summary>
	public class ActorInjectorIdentifierConstants
	{
		public const string NAME = "NAME";
		public const string START_POSITION = "START_POSITION";
		public const string START_ROTATION = "START_ROTATION";
		public const string GRAPHIC_PREFAB = "GRAPHIC_PREFAB";
		public const string GRAPHIC = "GRAPHIC";
		public const string ROOT_GAMEOBJECT = "ROOT_GAMEOBJECT";
		public const string ROOT_TRANSFORM = "ROOT_TRANSFORM";
	}
}
