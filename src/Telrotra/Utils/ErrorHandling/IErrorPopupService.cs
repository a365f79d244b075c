namespace Telrotra.Utils.ErrorHandling
{
    /// <summary>
    /// What ErrorPopupService implements; nothing is called through it.
    /// </summary>
    public interface IErrorPopupService
    {
    }
}
