/*
 * Checks a requirement of type T and returns its TransactionResult synchronously.
 */
namespace Telrotra.Utils.Store {
    public interface IRequirementChecker<T> where T : IRequirement {

        TransactionResult PerformCheck(T requirement);
    }
}
