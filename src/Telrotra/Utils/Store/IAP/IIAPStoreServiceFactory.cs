/*
 * Returns the random-result EditorIAPStore on every platform, logs an error each time, and wires
 * the store to the CoroutineService from the locator.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Store.IAP
{
    public class IIAPStoreServiceFactory : IServiceFactory<IIAPStore>
    {
        public IIAPStore Construct(IDependencyInjector serviceLocator)
        {
            LogUtil.Error("Store not implemented for this platform!");
            return new EditorIAPStore(serviceLocator.Get<CoroutineService>());
        }
    }
}
