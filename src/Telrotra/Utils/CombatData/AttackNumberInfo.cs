using UnityEngine;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém o número do ataque (útil para identificar qual parte do ataque do culpado é responsável pelo dano)
    /// </summary>
    public class AttackNumberInfo : CombatInfoComponent
    {
        /// <summary>
        /// Número do ataque.
        /// </summary>
        public readonly int AttackNumber;

        /// <summary>
        /// Cria uma nova instância da informações.
        /// </summary>
        /// <param name="number">Número do ataque.</param>
        public AttackNumberInfo(int number)
        {
            // Readonly, so it is fixed once created. No extension method reads it; use
            // GetInfo<AttackNumberInfo>().
            this.AttackNumber = number;
        }
    }
}
