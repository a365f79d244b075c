using System.Collections.Generic;

using Telrotra.Utils.Logging;

namespace Telrotra.Utils.ObjectContext
{
    /// <summary>
    /// Holds at most one context per key object, matched by the dictionary's key equality.
    /// </summary>
    public class AnchoredContextManager
    {
        private Dictionary<object, AnchoredContext> anchoredContexts = new Dictionary<object, AnchoredContext>();

        public bool ContainsContext(object context)
        {
            return anchoredContexts.ContainsKey(context);
        }

        public bool ContainsValueContext(object context)
        {
            // Any generic AnchoredContext subclass counts here, whatever its T.
            return (anchoredContexts.ContainsKey(context) && anchoredContexts[context].GetType().IsGenericType);
        }

        /// <summary>
        /// Retrieves an anchored context and populates it with a value. If it does not exist, it will create one. 
        /// If the existing Context was created with a value and is a different type than the provided value, an error will be logged and null returned.
        /// </summary>
        public AnchoredValueContext<T> GetOrCreateUniqueAnchoredValueContext<T>(object context, T value)
        {
            // An existing entry wins: the passed value is ignored and the stored Value is kept.
            if (anchoredContexts.ContainsKey(context))
            {
                // `as` yields null for a plain AnchoredContext or for one created with a different
                // T.
                var anchorContext = anchoredContexts[context] as AnchoredValueContext<T>;
                
                if(anchorContext == null)
                {
                    LogUtil.Error(LogTags.SYSTEM, this, $"Attempted to retrieve AnchoredValueContext<{typeof(T)}> but it was type {anchoredContexts[context].GetType().Name}");
                    return null;
                }
                return anchorContext;
            }

            AnchoredValueContext<T> newAnchoredValueContext = new AnchoredValueContext<T>(context, value);
            anchoredContexts.Add(context, newAnchoredValueContext);
            return newAnchoredValueContext;
        }

        /// <summary>
        /// Retrieves an anchored context, or creates a new one if none exists with this context.
        /// </summary>
        public AnchoredContext GetOrCreateUniqueAnchoredContext(object context)
        {
            if(anchoredContexts.ContainsKey(context))
            {
                // May return an AnchoredValueContext if one was created under this key.
                return anchoredContexts[context];
            }

            AnchoredContext newAnchor = new AnchoredContext(context);
            anchoredContexts.Add(context, newAnchor);
            return newAnchor;
        }

        /// <summary>
        /// Removal raises no event and leaves the anchors untouched. A key that is absent is a
        /// no-op.
        /// </summary>
        public void RemoveAnchoredContext(object context)
        {
            anchoredContexts.Remove(context);
        }

        public void RemoveAnchoredContext(AnchoredContext anchoredContext)
        {
            anchoredContexts.Remove(anchoredContext.Context);
        }
    }
}
