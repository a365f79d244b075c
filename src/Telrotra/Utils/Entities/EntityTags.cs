namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// The entity tags the code gives and filters on, offered where a tag is chosen in the
	/// inspector.
	/// </summary>
	public class EntityTags
	{
		public const string NUF_ELEMENT = "NUF_ELEMENT";
		public const string BILLBOARD_UI = "BILLBOARD_UI";
		public const string DISPENSER = "DISPENSER";
		public const string TURTLE_PIZZA_PARTY = "TURTLE_PIZZA_PARTY";
		public const string PLAYER_SPAWNPOINT = "PLAYER_SPAWNPOINT";
	}
}
