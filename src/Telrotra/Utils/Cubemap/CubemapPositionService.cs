using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Cubemap
{
    /// <summary>
    /// Answers where in the world each cubemap was captured (its weld position), from the
    /// CubemapPositionData asset. Without the asset no cubemap is known.
    /// </summary>
    public class CubemapPositionService : IService
    {
        private readonly CubemapPositionData data;

        public int Resolution => data != null ? data.Resolution : 0;

        public CubemapPositionService(CubemapPositionData data)
        {
            this.data = data;
        }

        /// <summary>
        /// The cached capture position of the cubemap; false when the asset does not list it.
        /// </summary>
        public bool TryGetPosition(UnityEngine.Cubemap cubemap, out Vector3 position)
        {
            if (data != null && data.Entries != null && cubemap != null)
            {
                foreach (CubemapPositionData.CubemapEntry entry in data.Entries)
                {
                    if (entry != null && entry.Cubemap == cubemap)
                    {
                        position = entry.CachedPosition;
                        return true;
                    }
                }
            }

            position = Vector3.zero;
            return false;
        }
    }
}
