/*
 * ActorType holds the string ids of every actor kind as public constants. GetAllIds gathers them
 * by reflection, so a new constant is picked up with no extra code.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Telrotra.Utils.Actors
{
	public class ActorType
	{
		public const string PLAYER_SNACK_PARTY = "PLAYER_SNACK_PARTY";
		public const string SNACK_PARTY_TURTLE_DON = "SNACK_PARTY_TURTLE_DON";
		public const string SNACK_PARTY_TURTLE_RAPH = "SNACK_PARTY_TURTLE_RAPH";
		public const string SNACK_PARTY_TURTLE_MIKE = "SNACK_PARTY_TURTLE_MIKE";
		public const string SNACK_PARTY_TURTLE_LEO = "SNACK_PARTY_TURTLE_LEO";

		public const string HANGOUT_TURTLE_DON = "HANGOUT_TURTLE_DON";
		public const string HANGOUT_TURTLE_RAPH = "HANGOUT_TURTLE_RAPH";
		public const string HANGOUT_TURTLE_MIKE = "HANGOUT_TURTLE_MIKE";
		public const string HANGOUT_TURTLE_LEO = "HANGOUT_TURTLE_LEO";

		public const string PIZZA_DISPENSER = "PIZZA_DISPENSER";
		public const string DRINKS_DISPENSER = "DRINKS_DISPENSER";
		public const string FROYO_DISPENSER = "FROYO_DISPENSER";
		public const string TACO_DISPENSER = "TACO_DISPENSER";

		public const string NONE = "NONE";
		public const string PLAYER = "PLAYER";

		public const string NETWORKED_VR_PLAYER = "NETWORKED_VR_PLAYER";

		public static string[] GetAllIds()
		{
			var strings = new List<string>();
			// The result includes only public static fields. .NET does not guarantee the order
			// GetFields returns them in, so callers should not rely on the array order.
			var constants = typeof(ActorType).GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (var constant in constants)
			{
				// IsLiteral is true only for const fields, so static fields that are not constants
				// are left out.
				if (!constant.IsLiteral) continue;
				strings.Add((string) constant.GetValue(null));
			}

			return strings.ToArray();
		}
	}
}
