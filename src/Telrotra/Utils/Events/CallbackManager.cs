using System;
using System.Collections.Generic;

namespace Telrotra.Utils.Events
{
    /// <summary>
    /// Callbacks queued per key until something invokes that key.
    /// </summary>
    public class CallbackManager<TKey, TCallback>
    {
        private readonly Dictionary<TKey, List<TCallback>> callbacks = new Dictionary<TKey, List<TCallback>>();
        private readonly bool allowDuplicates;

        /// <summary>
        /// Without allowDuplicates, adding a callback already queued under the key does nothing.
        /// </summary>
        public CallbackManager(bool allowDuplicates)
        {
            this.allowDuplicates = allowDuplicates;
        }

        public void AddCallback(TKey key, TCallback callback)
        {
            List<TCallback> list;
            if (!callbacks.TryGetValue(key, out list))
            {
                list = new List<TCallback>();
                callbacks[key] = list;
            }

            if (allowDuplicates || !list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        /// <summary>
        /// Passes each callback queued under the key to invoker, in the order they were added.
        /// With clear, the key is emptied before the first call, so callbacks added meanwhile stay
        /// queued for the next invocation; without it, the callbacks stay queued.
        /// </summary>
        public void InvokeForKey(TKey key, Action<TCallback> invoker, bool clear)
        {
            List<TCallback> list;
            if (!callbacks.TryGetValue(key, out list)) return;

            if (clear)
            {
                callbacks.Remove(key);
            }
            else
            {
                list = new List<TCallback>(list);
            }

            for (int i = 0; i < list.Count; i++)
            {
                invoker(list[i]);
            }
        }
    }
}
