using UnityEngine;

namespace Telrotra.Utils.ObjectContext
{
    /// <summary>
    /// Variation of AnchoredContext that also holds a value, as opposed to just the object value. 
    /// Useful for reducing cache misses when the context and value are not the same thing.
    /// </summary>
    public class AnchoredValueContext<T> : AnchoredContext
    {
        /// <summary>
        /// Fixed at construction. When GetOrCreate finds an existing context, it returns it without
        /// replacing this value.
        /// </summary>
        public readonly T Value;
        /// <param name="context">Context for this instance, typically the owning object, or unique id.</param>
        /// <param name="value">Value to save for this context.</param>
        public AnchoredValueContext(object context, T value) : base(context)
        {
            Value = value;
        }
    }
}
