using Telrotra.Utils.Services;

namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// A service that runs only while a scope asks for it: started when the first action of the
    /// scope requests it and stopped once none does.
    /// </summary>
    public interface IScopedService : IService
    {
        void Start();

        void Stop();
    }
}
