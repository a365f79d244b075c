namespace Telrotra.Utils.Misc {

    /// <summary>
    /// Simple interface to validate objects.
    /// </summary>
    public interface IValidator {
        /// <summary>
        /// Read as a property, so validity is checked each time rather than stored.
        /// </summary>
        bool IsValid { get; }
    }
}
