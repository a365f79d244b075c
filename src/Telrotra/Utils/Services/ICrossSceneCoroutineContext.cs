namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Marks a coroutine context whose coroutines must keep running across scene changes.
    /// CoroutineService runs every coroutine on a host that survives scene loads, so it honours
    /// this for every context.
    /// </summary>
    public interface ICrossSceneCoroutineContext
    {
    }
}
