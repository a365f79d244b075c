/*
 * Requirement type with no fields or checks of its own.
 */
namespace Telrotra.Utils.Store
{
    public class IAPRequirement : IRequirement
    {
        public IAPRequirement()
        {
            
        }
    }
}
