/*
 * Counts which contexts currently register each NUF tag and each NufResource. A tag or resource
 * counts as present while at least one context still holds it. Callers register with any object as
 * the context and later pass the same object to RemoveContext; a key is dropped once its context
 * list is empty. ContainsTag reads the tag map, while GetResourceFromTag scans the resource map
 * for a matching identifier.
 */
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class NufResourceService : IService
    {
        /// <summary>
        /// Inspector-set pair of a component and an identifier chosen from the NufTags constants.
        /// It has no equality override, so two instances with the same values are separate
        /// dictionary keys.
        /// </summary>
        [System.Serializable]
        public class NufResource
        {
            [SerializeField]
            private Component component;

            [SerializeField]
            [ConstantTag(typeof(string), typeof(NufTags))]
            private string identifier = default;

            public Component Component { get { return component; } }
            public string Identifier { get { return identifier; } }
        }

        private Dictionary<NufResource, List<object>> resourcesToConextCollection = new Dictionary<NufResource, List<object>>();
        private Dictionary<string, List<object>> tagsToContextCollection = new Dictionary<string, List<object>>();

        /// <summary>
        /// Context lists allow duplicates, so the same object can be added twice under one tag.
        /// </summary>
        public void RegisterTag(string tag, object context)
        {
            if (tagsToContextCollection.ContainsKey(tag))
            {
                tagsToContextCollection[tag].Add(context);
            }
            else
            {
                tagsToContextCollection.Add(tag, new List<object>() { context });
            }
        }

        public void RegisterResource(NufResource resource, object context)
        {
            if (resourcesToConextCollection.ContainsKey(resource))
            {
                resourcesToConextCollection[resource].Add(context);
            }
            else
            {
                resourcesToConextCollection.Add(resource, new List<object>() { context });
            }
        }

        /// <summary>
        /// Removes only one occurrence of the context per tag and resource, so a context registered
        /// twice keeps them alive. Keys are collected first and deleted after the loop because a
        /// dictionary cannot be changed while it is enumerated.
        /// </summary>
        public void RemoveContext(object context)
        {
            List<NufResource> removedResources = new List<NufResource>();
            foreach (KeyValuePair<NufResource, List<object>> keyValuePair in resourcesToConextCollection)
            {
                // Remove returns false when the context was not in the list, so only lists that
                // just lost an entry are checked for emptiness.
                if (keyValuePair.Value.Remove(context) && keyValuePair.Value.Count == 0)
                {
                    removedResources.Add(keyValuePair.Key);
                }
            }
            removedResources.ForEach(resource => resourcesToConextCollection.Remove(resource));

            List<string> removedTags = new List<string>();
            foreach (KeyValuePair<string, List<object>> keyValuePair in tagsToContextCollection)
            {
                if(keyValuePair.Value.Remove(context))
                {
                    removedTags.Add(keyValuePair.Key);
                }
            }

            // A tag is deleted only when its list is empty, so it stays present while another
            // context still holds it.
            for(int i = 0; i < removedTags.Count; ++i)
            {
                if(tagsToContextCollection[removedTags[i]].Count == 0)
                {
                    tagsToContextCollection.Remove(removedTags[i]);
                }
            }
        }

        public bool ContainsTag(string tag)
        {
            return tagsToContextCollection.ContainsKey(tag);
        }

        /// <summary>
        /// Matches the tag against resource identifiers only, ignoring the tag map. It returns the
        /// first match in dictionary enumeration order, or null if no registered resource has that
        /// identifier.
        /// </summary>
        public Component GetResourceFromTag(string tag)
        {
            foreach (KeyValuePair<NufResource, List<object>> keyValuePair in resourcesToConextCollection)
            {
                if (keyValuePair.Key.Identifier == tag)
                {
                    return keyValuePair.Key.Component;
                }
            }

            return null;
        }
    }
}
