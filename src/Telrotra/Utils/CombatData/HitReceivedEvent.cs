using Telrotra.Utils.Events;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Evento de combate.
    /// </summary>
    public class HitReceivedEvent : IEvent
    {
        /// <summary>
        /// Informações do evento.
        /// </summary>
        public readonly CombatInfo Info;

        /// <summary>
        /// Cria uma nova instância do evento.
        /// </summary>
        /// <param name="info">Informações do evento.</param>
        public HitReceivedEvent(CombatInfo info)
        {
            // Holds a reference to the CombatInfo. Mutable components such as DamageInfo can still
            // change after the event is raised.
            this.Info = info;
        }
    }
}
