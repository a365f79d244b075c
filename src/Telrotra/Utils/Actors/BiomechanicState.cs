/*
 * BiomechanicState holds the state names as string constants. PushStateMachineOnStateAction tags
 * its serialized state list with this class and compares the names it receives against those
 * strings.
 */
namespace Telrotra.Utils.Actors
{
	public class BiomechanicState
	{
		/// <summary>
		/// These values are compared by exact, case-sensitive string equality, so renaming one
		/// breaks any serialized data that stores the old text.
		/// </summary>
		public const string MoodTransition = "MoodTransition";
		public const string Reacting = "Reacting";
		public const string Consuming = "Consuming";
		public const string ConsumingLooped = "ConsumingLooped";
		public const string ConsumingHoldingItem = "ConsumingHoldingItem";
		public const string ConsumingLoopedHoldingItem = "ConsumingLoopedHoldingItem";

        public const string SelectedPizza = "SelectedPizza";
        public const string SelectedTopping = "SelectedTopping";
        public const string PizzaInOven = "PizzaInOven";

		public const string FroyoToMachine = "FroyoToMachine";
		public const string FroyoAtMachine = "FroyoAtMachine";
		public const string FroyoAtToppings = "FroyoAtToppings";

		public const string UICountingOutro = "UICountingOutro";
		public const string MemorabiliaUnequipped = "MemorabiliaUnequipped";

		/// <summary>
		/// Idle and Moving are plain names like the rest. Nothing in this class marks any state as
		/// a default.
		/// </summary>
		public const string Idle = "Idle";
		public const string Moving = "Moving";

		public const string UIIdleIn = "UIIdleIn";
		public const string UIIdleOut = "UIIdleOut";
		public const string UISlideIn = "UISlideIn";
		public const string UISlideOut = "UISlideOut";
	}
}
