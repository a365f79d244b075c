namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém as informações de dano.
    /// </summary>
    public class DamageInfo : CombatInfoComponent
    {
        /// <summary>
        /// Quantidade de dano.
        /// </summary>
        public float DamagePoints
        {
            get;
            // The public setter lets later steps change the damage to apply, while DamagePointsRaw
            // keeps the original amount.
            set;
        }

        /// <summary>
        /// Quantidade de dano bruto (antes de cálculos).
        /// </summary>
        public float DamagePointsRaw
        {
            get;
            private set;
        }

        /// <summary>
        /// Cria uma nova instância da informações.
        /// </summary>
        /// <param name="damage">Quantidade de dano.</param>
        public DamageInfo(float damage)
        {
            // Both start equal. Only DamagePoints can change afterwards.
            this.DamagePointsRaw = damage;
            this.DamagePoints = damage;
        }
    }
}
