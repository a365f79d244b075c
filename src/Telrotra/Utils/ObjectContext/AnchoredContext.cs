using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.ObjectContext
{
    /// <summary>
    /// Class to manage contexts attached to an object, and prevent cleanup of a context until all things referencing it 
    /// have properly cleaned themselves up from it.
    /// </summary>
    public class AnchoredContext
    {
        /// <summary>
        /// Triggered when the last anchor is removed on this context.
        /// </summary>
        public event Action AllAnchorsRemovedEvent;

        public object Context { get; private set; }
        public int NumAnchors => anchors.Count;

        private List<object> anchors = new List<object>();

        /// <param name="context">Context for this instance, typically the owning object, or unique id.</param>
        public AnchoredContext(object context)
        {
            Context = context;
        }

        /// <summary>
        /// Adds an anchor to this context. This context will not be cleaned up until all anchors have been removed.  
        /// </summary>
        public void AddAnchor(object anchor)
        {
            // Duplicates are ignored, so one RemoveAnchor call undoes any number of AddAnchor
            // calls made with the same object.
            if(!anchors.Contains(anchor))
            {
                anchors.Add(anchor);
            }
        }

        /// <summary>
        /// Removes an anchor from this context. 
        /// If the last anchor is removed, the AllAnchorsRemovedEvent will be triggered.
        /// </summary>
        public bool RemoveAnchor(object anchor)
        {
            // With no anchors left, this returns false and the event is not raised a second time.
            if(anchors.Count == 0)
            {
                return false;
            }
            // Removing an anchor that was never added leaves the count unchanged, so this returns
            // false while other anchors remain.
            anchors.Remove(anchor);
            if(anchors.Count == 0)
            {
                // Fires on each transition to zero. The context is not removed from any manager
                // here, so listeners must do that.
                AllAnchorsRemovedEvent?.Invoke();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return "AnchoredContext->" + Context;
        }
    }
}
