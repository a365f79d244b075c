/*
 * NONE is int.MaxValue, the default priority, so NUFScopedService orders such states last.
 */
namespace Telrotra.Utils.NUF
{
    public class NUFStatePriorities
    {
        public const int NONE = int.MaxValue;
    }
}
