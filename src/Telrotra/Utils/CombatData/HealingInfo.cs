using UnityEngine;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém a quantidade de pontos de cura.
    /// </summary>
    public class HealingInfo : CombatInfoComponent
    {
        /// <summary>
        /// Pontos de cura. Negativo para dano.
        /// </summary>
        public int HealingPoints
        {
            get;
            // The setter is public, so the value can be adjusted after creation. It is an integer,
            // unlike the float damage. No extension method reads it; use GetInfo<HealingInfo>().
            set;
        }

        /// <summary>
        /// Cria uma nova instância da informações.
        /// </summary>
        /// <param name="healingPoints">Pontos de cura. Negativo para dano.</param>
        public HealingInfo(int healingPoints)
        {
            this.HealingPoints = healingPoints;
        }
    }
}
