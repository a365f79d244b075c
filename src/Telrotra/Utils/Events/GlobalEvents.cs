/*
 * Provides a named event dispatcher that also serves as a service.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Events
{
    public class GlobalEvents : EventDispatcher, IService
    {
        public readonly int Identifier;

        public GlobalEvents(string dispatcherName) : base(dispatcherName)
        {
            // Unity's integer Random.Range excludes its upper bound, so the identifier is never
            // int.MaxValue.
            Identifier = Random.Range(int.MinValue, int.MaxValue);
        }
    }
}
