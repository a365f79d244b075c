using Telrotra.Utils.Entities;
using Telrotra.Utils.Misc;
using UnityEngine;

namespace Telrotra.Utils.CombatData
{
	/// <summary>
	/// Extensões que facilitam o acesso às informações mais comuns.
	/// </summary>
	public static class CombatInfoExtensions
	{
		/// <summary>
		/// Recupera o agente culpado pelo combate.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>O agente culpado pelo combate.</returns>
		public static IEntity Culprit(this CombatInfo combatInfo)
		{
			// Null when no CulpritInfo is present. The CombatInfo constructor always adds one, but
			// that one may hold a null entity.
			var info = combatInfo.GetInfo<CulpritInfo>();
			if (info == null)
			{
				return null;
			}

			return info.Culprit;
		}

		/// <summary>
		/// Recupera a vítima do combate.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>A vítima do combate.</returns>
		public static IEntity Victim(this CombatInfo combatInfo)
		{
			// Null when no VictimInfo is present, or when it was built with a null entity.
			var info = combatInfo.GetInfo<VictimInfo>();
			if (info == null)
			{
				return null;
			}

			return info.Victim;
		}

		/// <summary>
		/// Recupera a quantidade de dano de um hit.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>Quantidade de dano do hit.</returns>
		public static float DamagePoints(this CombatInfo combatInfo)
		{
			// Missing DamageInfo reads as 0, so callers can't tell a hit with no damage info from
			// a zero-damage hit.
			var info = combatInfo.GetInfo<DamageInfo>();
			if (info == null)
			{
				return 0.0f;
			}

			return info.DamagePoints;
		}

		/// <summary>
		/// Recupera a quantidade de dano inicial de um hit.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>Quantidade de dano do hit.</returns>
		public static float DamagePointsRaw(this CombatInfo combatInfo)
		{
			// Returns the constructor value, which later changes to DamagePoints don't touch.
			// Example: built with 10 and reduced to 6, this still returns 10.
			var info = combatInfo.GetInfo<DamageInfo>();
			if (info == null)
			{
				return 0.0f;
			}

			return info.DamagePointsRaw;
		}

		/// <summary>
		/// Recupera a direção do impacto.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>Direção do impacto.</returns>
		public static Vector3 ImpactDirection(this CombatInfo combatInfo)
		{
			// Vector3.zero stands for a missing DirectionInfo, the same as a recorded zero
			// direction.
			var info = combatInfo.GetInfo<DirectionInfo>();
			if (info == null)
			{
				return Vector3.zero;
			}

			return info.Direction;
		}

		/// <summary>
		/// Recupera o ponto do hit.
		/// </summary>
		/// <param name="combatInfo">Instância das informações.</param>
		/// <returns>Ponto do hit.</returns>
		public static Vector3 ImpactHitPosition(this CombatInfo combatInfo)
		{
			// Vector3.zero stands for a missing HitPositionInfo, the same as a hit recorded at the
			// origin.
			var info = combatInfo.GetInfo<HitPositionInfo>();
			if (info == null)
			{
				return Vector3.zero;
			}

			return info.Location;
		}
	}
}
