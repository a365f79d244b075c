namespace Telrotra.Utils.Misc {
    /// <summary>
    /// Simple interface for commands, that allows invoking delegates
    /// </summary>
    public interface ICommand {
        /// <summary>
        /// Destroy is separate from Execute, so one command can be executed more than once before
        /// it is released.
        /// </summary>
        void Execute();
        void Destroy();
    }
}
