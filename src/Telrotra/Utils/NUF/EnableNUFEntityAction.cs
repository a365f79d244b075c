/*
 * While its state runs, shows or hides NUF_ELEMENT entities as they are added to the entity
 * database. An entity stays active only if it carries at least one of the configured tags.
 * InjectDependencies builds the filter, OnStateStarting subscribes, and OnStateStopped
 * unsubscribes and disposes the filter.
 */
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils;
using UnityEngine;

namespace Telrotra.Utils.NUF
{
    public class EnableNUFEntityAction : StateAction
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(EntityTags))]
        private List<string> enabledNUFEntityTags;
        
        private EntityAllTagFilter nufEntityFilter;

        public void InjectDependencies(EntityDatabase entityDatabase)
        {
            nufEntityFilter = new EntityAllTagFilter(entityDatabase, "NUF_ELEMENT");
        }
        
        protected override void OnStateStarting(System.Action onCompleteCallback)
        {
            nufEntityFilter.EntityAddedEvent += OnEntityAdded;

            base.OnStateStarting(onCompleteCallback);
        }

        protected override void OnStateStopped()
        {
            nufEntityFilter.EntityAddedEvent -= OnEntityAdded;
            nufEntityFilter.Dispose();
        }

        private void OnEntityAdded(IEntity entity)
        {
            MonoBehaviour component = entity as MonoBehaviour;
            // Entities that are not MonoBehaviours have no GameObject to toggle and are skipped.
            if (component == null)
            {
                return;
            }

            bool shouldEnable = false;
            foreach (string tag in entity.GetTags())
            {
                if (enabledNUFEntityTags.Contains(tag))
                {
                    shouldEnable = true;
                    break;
                }
            }

            // An entity with none of the listed tags is deactivated, not left as it was.
            component.gameObject.SetActive(shouldEnable);
        }
    }
}
