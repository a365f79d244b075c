namespace Turtles {

	/// <summary>
	/// Enum defining the hangry status of a character.
	/// </summary>
	public enum Hangryness {
		/// <summary>
		/// First member, so it is the default value.
		/// </summary>
		Happy,	// default
		Normal,
		Hangry
	}
}
