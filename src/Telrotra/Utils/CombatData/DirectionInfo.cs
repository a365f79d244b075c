using UnityEngine;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém a direção de um combate.
    /// </summary>
    public class DirectionInfo : CombatInfoComponent
    {
		/// <summary>
		/// Direção do combate.
		/// </summary>
		public Vector3 Direction
		{
			get;
			private set;
		}

		/// <summary>
		/// Cria uma nova instância da informações.
		/// </summary>
		/// <param name="direction">Direção do combate.</param>
		public DirectionInfo(Vector3 direction)
		{
			// Stored as given, with no normalization. A zero vector reads the same as a missing
			// DirectionInfo.
			this.Direction = direction;
		}
    }
}
