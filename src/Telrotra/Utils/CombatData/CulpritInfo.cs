using Telrotra.Utils.Entities;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Contém o agente do combate que iniciou a ação.
    /// </summary>
    public class CulpritInfo : CombatInfoComponent
    {
        /// <summary>
        /// Agente culpado pelo combate.
        /// </summary>
        public IEntity Culprit
        {
            get;
            // The culprit can't change after construction. A null entity is accepted, and
            // Culprit() then returns null.
            private set;
        }

        /// <summary>
        /// Cria uma nova instância da informações.
        /// </summary>
        /// <param name="culprit">Culpado pelo combate.</param>
        public CulpritInfo(IEntity culprit)
        {
            this.Culprit = culprit;
        }
    }
}
