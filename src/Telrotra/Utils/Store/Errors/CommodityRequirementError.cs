/*
 * Abstract base for errors about commodity amounts; each subclass supplies a full ErrorMessage and
 * a short BriefMessage.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public abstract class CommodityRequirementError : ErrorObject
    {
        public abstract string ErrorMessage { get; }
        public abstract string BriefMessage { get; }
    }
}
