using Telrotra.Utils.Services;

namespace Telrotra.Utils.Cubemap
{
    /// <summary>
    /// Holds the CubemapPositionData asset: where in the world each cubemap was captured (its weld
    /// position). Without the asset it holds null.
    /// </summary>
    public class CubemapPositionService : IService
    {
        private readonly CubemapPositionData data;

        public CubemapPositionService(CubemapPositionData data)
        {
            this.data = data;
        }
    }
}
