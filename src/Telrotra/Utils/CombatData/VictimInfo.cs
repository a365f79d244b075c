using Telrotra.Utils.Entities;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém o alvo do ataque.
    /// </summary>
    public class VictimInfo : CombatInfoComponent
    {
        /// <summary>
        /// Alvo do ataque.
        /// </summary>
        public IEntity Victim
        {
            get;
            private set;
        }

        /// <summary>
        /// Cria uma nova instância da informações.
        /// </summary>
        /// <param name="victim">Alvo do ataque.</param>
        public VictimInfo(IEntity victim)
        {
            // The victim can't change after construction. A null entity is accepted, and Victim()
            // then returns null.
            this.Victim = victim;
        }
    }
}
