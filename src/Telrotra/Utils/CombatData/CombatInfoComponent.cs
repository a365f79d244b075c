using Telrotra.Utils.Misc;

namespace Telrotra.Utils.CombatData
{
    /// <summary>
    /// Informação de um combate, guardada numa CombatInfo.
    /// </summary>
    public abstract class CombatInfoComponent : IInfoComponent
    {
    }
}
