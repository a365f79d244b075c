/*
 * Tracks objects across scopes: each scope key maps to the list of objects it requests, and an
 * object stays active while any scope's list contains it. The public methods replace or drop a
 * scope's list and then reconcile activeTrackedObjects against all lists. Each object is reported
 * through onObjectAdded, onObjectKept or onObjectRemoved. Scopes live in an OrderedDictionary, so
 * additions follow the order in which scopes were first added. A scope that is assigned again
 * keeps its position.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Flow
{
    public class TrackedObjectSet<T> where T : class
    {
        /// <summary>
        /// Objects currently considered active, in the order they were added.
        /// </summary>
        private readonly List<T> activeTrackedObjects = new List<T>();
        /// <summary>
        /// Maps each scope key to the List&lt;T&gt; it requests; assigning the same scope again
        /// replaces its list.
        /// </summary>
        private readonly OrderedDictionary currentRequestedObjects = new OrderedDictionary();

        /// <summary>
        /// Only to be used when you know for the objects held by a scope are all destroyed, otherwise call RemoveScope
        /// </summary>
        /// <param name="scope">Context to remove objects for.</param>
        public void RemoveScopeWithoutDestroyingObjects(object scope)
        {
            // Drops the scope's requests without reconciling, so objects that only it held stay in
            // activeTrackedObjects until a later call removes out-of-scope objects.
            currentRequestedObjects.Remove(scope);
        }

        public virtual void RemoveScope(object scope, Action<T> onObjectRemoved)
        {
            currentRequestedObjects.Remove(scope);
            // Example: scope A requests [x, y] and scope B requests [y]; removing A removes x and
            // calls onObjectRemoved(x), while y stays because B still lists it.
            RemoveOutOfScopeObjects(onObjectRemoved);
        }

        public void AddScopeWithoutCreatingObjects(object scope, List<T> objectsToRequest)
        {
            if (objectsToRequest == null)
            {
                // The error is only logged, and execution continues to the assignment below.
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'objectsToRequest' cannot be null");
            }
            if (scope == null)
            {
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'scope' cannot be null");
            }
            // Stores the list without touching activeTrackedObjects or calling any callback.
            currentRequestedObjects[scope] = objectsToRequest;
        }

        public virtual void AddScopeObjects(object scope, List<T> objectsToRequest, Action<T> onObjectAdded, Action<T> onObjectKept = default)
        {
            if (objectsToRequest == null)
            {
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'objectsToRequest' cannot be null");
            }
            if (scope == null)
            {
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'scope' cannot be null");
            }
            currentRequestedObjects[scope] = objectsToRequest;
            // This only adds; objects that no scope requests any more are not removed here.
            AddOrKeepInScopeObjects(onObjectAdded, onObjectKept);
        }

        public virtual void UpdateObjects(object scope, List<T> objectsToRequest, Action<T> onObjectAdded, Action<T> onObjectRemoved, Action<T> onObjectKept = default)
        {
            if (objectsToRequest == null)
            {
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'objectsToRequest' cannot be null");
            }
            if (scope == null)
            {
                LogUtil.Error(LogChannels.SYSTEM, this, "TrackedObjectSet: parameter 'scope' cannot be null");
            }
            currentRequestedObjects[scope] = objectsToRequest;
            UpdateObjects(onObjectAdded, onObjectRemoved, onObjectKept);
        }

        public virtual void UpdateObjects(Action<T> onObjectAdded, Action<T> onObjectRemoved, Action<T> onObjectKept)
        {
            // Every onObjectRemoved call happens before any onObjectAdded or onObjectKept call.
            RemoveOutOfScopeObjects(onObjectRemoved);
            AddOrKeepInScopeObjects(onObjectAdded, onObjectKept);
        }

        public List<T> GetOutOfScopeObjects()
        {
            var outOfScopeObjects = new List<T>();
            // Walks from the end, so the result lists the newest objects first; it only reports
            // and removes nothing.
            for (int i = activeTrackedObjects.Count - 1; i >= 0; i--)
            {

                T currentObjectToRemove = activeTrackedObjects[i];
                if (currentObjectToRemove != null && !RequestedContains(currentObjectToRemove))
                {
                    // object may be null because destroyed by other systems
                    outOfScopeObjects.Add(currentObjectToRemove);
                }
            }

            return outOfScopeObjects;
        }

        private void AddOrKeepInScopeObjects(Action<T> onObjectAdded, Action<T> onObjectKept)
        {
            var reversedOrderedInput = new OrderedDictionary(currentRequestedObjects.Count);
            // Entries are copied in the same order into a separate dictionary, so the walk below
            // does not enumerate currentRequestedObjects directly.
            foreach (System.Collections.DictionaryEntry entry in currentRequestedObjects)
            {
                reversedOrderedInput.Add(entry.Key, entry.Value);
            }

            foreach (System.Collections.DictionaryEntry entry in reversedOrderedInput)
            {
                for (int i = 0; i < (entry.Value as List<T>).Count; i++)
                {
                    T object2Add = (entry.Value as List<T>)[i];
                    if (object2Add == default)
                    {
                        LogUtil.Error(LogChannels.SYSTEM, this, "UpdateServices: null ref found within 'servicesToRun'");
                    }
                    else if (!activeTrackedObjects.Contains(object2Add))
                    {
                        // An object listed by two scopes is added once; its second occurrence
                        // reaches onObjectKept in the same pass.
                        activeTrackedObjects.Add(object2Add);
                        onObjectAdded(object2Add);
                    }
                    else
                    {
                        onObjectKept?.Invoke(object2Add);
                    }
                }
            }
        }

        private void RemoveOutOfScopeObjects(Action<T> onObjectRemoved)
        {
            // Iterating backward lets RemoveAt run without skipping the next item.
            for (int i = activeTrackedObjects.Count - 1; i >= 0; i--)
            {
                T currentObjectToRemove = activeTrackedObjects[i];
                if (!RequestedContains(currentObjectToRemove))
                {
                    activeTrackedObjects.RemoveAt(i);
                    if (currentObjectToRemove != null)
                    {
                        // object may be null because destroyed by other systems
                        onObjectRemoved(currentObjectToRemove);
                    }
                }
            }
        }

        private bool RequestedContains(T obj)
        {
            foreach (System.Collections.DictionaryEntry entry in currentRequestedObjects)
            {
                for (int i = 0; i < (entry.Value as List<T>).Count; i++)
                {
                    // Matches by Equals rather than by reference, and skips null entries in the
                    // lists.
                    if ((entry.Value as List<T>)[i]?.Equals(obj) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
