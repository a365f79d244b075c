using UnityEngine;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém a localização de um combate.
    /// </summary>
    public class HitPositionInfo : CombatInfoComponent
    {
		/// <summary>
		/// Localização do combate.
		/// </summary>
		public Vector3 Location
		{
			get;
			private set;
		}

		/// <summary>
		/// Cria uma nova instância da informações.
		/// </summary>
		/// <param name="location">Local do hit no alvo.</param>
		public HitPositionInfo(Vector3 location)
		{
			// Stored as given. A zero vector reads the same as a missing HitPositionInfo.
			this.Location = location;
		}
    }
}
