/*
 * Declares an object that can be reset, activated, deactivated, returned to a pool or destroyed;
 * its return event passes the object itself.
 */
using System;

namespace Telrotra.Utils.Pooling {

    public interface IPoolableObject {

        bool IsInPool { get; }
        event Action<IPoolableObject> ReturnToPoolHandler;

        void Reset();
        void BecomeActive();
        void BecomeInactive();
        void ReturnToPool();
        void DestroyForever();
    }
}
