/*
 * Event payloads for the actor event dispatchers. DamageTakenEvent carries the combat info and the
 * health before and after the change, and DeathEvent carries only the combat info.
 */
using Telrotra.Utils.CombatData;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Actors
{
	public class DamageTakenEvent : IEvent
	{
		public DamageTakenEvent(CombatInfo info, float newHealth, float oldHealth)
		{
			Info = info;
			NewHealth = newHealth;
			OldHealth = oldHealth;
		}

		public readonly CombatInfo Info;
		public readonly float NewHealth;
		public readonly float OldHealth;
	}

	public class DeathEvent : IEvent
	{
		public DeathEvent(CombatInfo info)
		{
			Info = info;
		}
		
		public readonly CombatInfo Info;
	}
}
