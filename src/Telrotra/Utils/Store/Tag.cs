using Telrotra.Utils.Parsing.JSON;

namespace Telrotra.Utils.Store
{
	/// <summary>
	/// Tag simple class, that does a good job at being an identifier for tagging commodities. While this requires a string construction, it should be a relatively small string
	/// </summary>
	public struct Tag
	{
		#region fields
		//--------------fields-----------
		//internal identifier for tags
		[JsonSerializeField]
		string identifier;

		#endregion
		#region constructors
		//------------constructors--------
		/// <summary>
		/// Tag constructor taking an identifier as string
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public Tag(string identifier)
		{
			//initalize variables
			this.identifier = identifier;
		}
		#endregion

		#region object overrides
		/// <summary>
		/// Returns a human readable version of the tag
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			return identifier;
		}
		public override int GetHashCode()
		{
			// This needs a non-null identifier. A default Tag has none, so it throws here.
			return identifier.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			// Equality is an ordinal, case-sensitive comparison of the identifiers. Equal tags
			// therefore share a hash code.
			return (obj is Tag && this == (Tag)obj);
		}
		#endregion


		#region operators
		//---------------operators------------
		/// <summary>
		/// Tests if two tags are equal based off of the string identifier
		/// </summary>
		/// <returns><c>true</c>, if tags identifiers matched, <c>false</c> otherwise.</returns>
		/// <param name="a">The Commodity Type.</param>
		/// <param name="b">The Commodity Type.</param>
		public static bool operator ==(Tag a, Tag b)
		{
			return (a.identifier == b.identifier);
		}
		/// <summary>
		/// Operator for checking if two Tags are different
		/// </summary>
		/// <returns><c>true</c>, if the tags identifersd aren't the same, <c>false</c> otherwise.</returns>
		/// <param name="a">The Tag.</param>
		/// <param name="b">The Commodity Type.</param>
		public static bool operator !=(Tag a, Tag b)
		{
			return !(a == b);
		}
		/// <summary>
		/// Operator to allow direct string assignment to the Tag
		/// </summary>
		/// <param name="s">S.</param>
		public static implicit operator Tag(string s)
		{
			// This lets a plain string be passed wherever a Tag is expected.
			return new Tag(s);
		}

		#endregion

	}
}
