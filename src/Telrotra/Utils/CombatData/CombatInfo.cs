using Telrotra.Utils.Entities;
using Telrotra.Utils.Misc;
using UnityEngine;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Coleção de informações inerentes a um combate.
    /// </summary>
    public class CombatInfo : InfoComponents<CombatInfoComponent>
    {
        /// <summary>
        /// Cria uma nova coleção com as primeiras informações.
        /// </summary>
        /// <param name="culprit">Culpado do combate.</param>
        /// <param name="victim">Vítima do combate.</param>
        /// <param name="infoComponents">Informações adicionais.</param>
        public CombatInfo(IEntity culprit, IEntity victim, params CombatInfoComponent[] infoComponents) : base(infoComponents)
        {
            // Culprit and victim are added after the extra components. Only one component per type
            // is allowed, so passing a CulpritInfo or VictimInfo in infoComponents makes this
            // constructor throw.
            AddInfoComponent(new CulpritInfo(culprit));
            AddInfoComponent(new VictimInfo(victim));
        }
    }
}
