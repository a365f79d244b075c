/*
 * TaggedEntityTargetProvider targets the first positioned entity that carries any of the
 * serialized tags. It watches a filter built on the global entity database and keeps the target
 * valid as entities come and go.
 */
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Entities
{
    public class TaggedEntityTargetProvider : TargetProvider
    {
        [SerializeField, ConstantTag(typeof(string), typeof(EntityTags))]
        List<string> tags;

        IEntityFilter database;
        IEntityFilter anyTagFilter;

        protected override void Initialize()
        {
            base.Initialize();

            database = GlobalServiceLocator.Instance.Get<EntityDatabase>();
            // The filter is built lazily, on the first Target access or on Dispose, so the
            // database service must be registered by then.
            anyTagFilter = new EntityAnyTagFilter(database, tags);

            anyTagFilter.EntityAddedEvent += OnEntityAdded;
            anyTagFilter.EntityRemovedEvent += OnEntityRemoved;

            // Takes the first positioned entity already matching. The target stays null when none
            // exists yet.
            Target = (IPositioned) anyTagFilter.Where(a => a is IPositioned).FirstOrDefault();
        }

        /// <summary>
        /// The base runs Initialize if it has not run, so the filter always exists to be released.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Runs after base.Dispose, which ends in Initialize, so the filter is never null here.
            anyTagFilter.Dispose();
        }

        /// <summary>
        /// Only losing the current target triggers a fresh search among the remaining matches.
        /// </summary>
        void OnEntityRemoved(IEntity obj)
        {
            if (Target == obj)
            {
                Target = (IPositioned) anyTagFilter.Where(a => a is IPositioned).FirstOrDefault();
            }
        }

        void OnEntityAdded(IEntity obj)
        {
            // A new match replaces the target only when none is set, so an existing target is
            // never switched for a newer entity.
            if (Target == null && obj is IPositioned)
            {
                Target = obj as IPositioned;
            }
        }
    }

}
