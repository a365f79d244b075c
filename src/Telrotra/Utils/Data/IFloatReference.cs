namespace Telrotra.Utils.Data
{
    /// <summary>
    /// A float read through a reference, so the reader always gets the current value.
    /// </summary>
    public interface IFloatReference
    {
        float Value { get; }
    }
}
