/*
 * Tracks an actor's health, starting at the inspector maximum when dependencies are injected.
 * Health drops when a HitReceivedEvent arrives on the actor's dispatcher. Each drop raises a
 * DamageTakenEvent on both the actor dispatcher and the global events. Reaching zero also raises a
 * DeathEvent locally, and globally too if sendDeathEventGlobally is set. Health can also be
 * overwritten directly, or saved and restored through the Data struct.
 */
using System;
using Telrotra.Utils.CombatData;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class HealthExecutor : Executor
	{
		[SerializeField]
		private float maxHealth = 50;

		protected IEventDispatcher communicationChannel;
		protected GlobalEvents globalEvents;

		public float CurrentHealth { get; private set; }
		public float MaxHealth { get; private set; }
		/// <summary>
		/// Clamped to 0..1, so 20 of 50 gives 0.4.
		/// </summary>
		public float CurrentHealthPercentage => Mathf.Clamp01(CurrentHealth / MaxHealth);
		public bool Alive => CurrentHealth > 0;

		[SerializeField]
		private bool sendDeathEventGlobally;

		#region Dependency Injection

		public void InjectDependencies(IEventDispatcher communicationChannel, GlobalEvents globalEvents)
		{
			this.communicationChannel = communicationChannel;
			this.globalEvents = globalEvents;
			// unsubscribe first in case the same event is injected multiple times,
			// e.g. when root and actor both contain it
			communicationChannel.Unsubscribe<HitReceivedEvent>(OnHitReceived);
			communicationChannel.Subscribe<HitReceivedEvent>(OnHitReceived);
			MaxHealth = maxHealth;
			// Injection resets health to full, so restoring through SetData must come after it or
			// the restored values are lost.
			CurrentHealth = maxHealth;
		}
	
		#endregion

		public void OnHitReceived(HitReceivedEvent evt)
		{
			if (evt.Info == null)
			{
				LogUtil.Error("Actor", this, "HitReceivedEvent sent with no combat info");
				return;
			}

			TakeDamage(evt.Info.DamagePoints(), evt.Info);
		}

		protected void TakeDamage(float damage, CombatInfo combatInfo)
		{
			var previousHealth = CurrentHealth;
			// Negative damage heals, but never above MaxHealth. Health 10 taking 15 damage ends at
			// 0, and health 48 of 50 taking -5 ends at 50.
			var newHealth = Mathf.Clamp(CurrentHealth - damage, 0, MaxHealth);
			CurrentHealth = newHealth;

			// Events fire only when health actually falls. Healing or a hit at zero health raises
			// nothing, so a DeathEvent is sent once per drop to zero.
			if (previousHealth > newHealth)
			{
				var evt = new DamageTakenEvent(combatInfo, newHealth, previousHealth);
				communicationChannel.Invoke(evt);
				globalEvents.Invoke(evt);

				if (!Alive)
				{
					DeathEvent deathEvent = new DeathEvent(combatInfo);
					communicationChannel.Invoke(deathEvent);
					if (sendDeathEventGlobally)
					{
						globalEvents.Invoke(deathEvent);
					}
				}
			}
		}
	
		public void OverrideHealth(float health)
		{
			// Clamps against the serialized maxHealth field, not the MaxHealth property that
			// SetData can change, and raises no events.
			CurrentHealth = Mathf.Clamp(health, 0, maxHealth);
		}

		#region Save/Load

		public Data GetData()
		{
			return new Data(CurrentHealth, MaxHealth);
		}

		public void SetData(Data data)
		{
			// Values are assigned without clamping and no events are raised.
			CurrentHealth = data.CurrentHealth;
			MaxHealth = data.MaximumHealth;
		}

		public struct Data
		{
			public float CurrentHealth { get; private set; }
			public float MaximumHealth { get; private set; }

			public Data(float currHealth, float maxHealth)
			{
				CurrentHealth = currHealth;
				MaximumHealth = maxHealth;
			}
		}

		#endregion
	}
}
