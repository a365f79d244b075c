namespace Turtles {

	/// <summary>
	/// Enum defining whether something is consumable or drinkable.
	/// </summary>
	public enum ConsumeType {
		Eating,
		Drinking
	}
}
