using System.Collections.Generic;
using System;
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Entities
{
    /// <summary>
    /// Tagged entity that can carry decorators. Filters get entities through this interface, and
    /// EntityCustomFilter hands it straight to its delegate, so every check a filter makes has to
    /// go through these members.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Adds a tag to this Entity.
        /// </summary>
        void AddTag(string tag);

        /// <summary>
        /// Removes a tag from this Entity.
        /// </summary>
        void RemoveTag(string tag);

        /// <summary>
        /// Adds an IDecorator that should be associated with this entity.
        /// </summary>
        void AddDecorator(IDecorator decorator);

        /// <summary>
        /// Removes an IDecorator associated with this entity.
        /// </summary>
        void RemoveDecorator(IDecorator decorator);

        /// <summary>
        /// An event raised when a decorator has been added to this Entity. Fires and IDecorator that has been added. 
        /// </summary>
        event Action<IDecorator> DecoratorAddedEvent; 

        /// <summary>
        /// An event raised when a decorator has been removed from this Entity. Fires and IDecorator that has been removed. 
        /// </summary>
        event Action<IDecorator> DecoratorRemovedEvent;

        /// <summary>
        /// Returns all Decorators of type T on the Entity.
        /// </summary>
        List<T> GetDecoratorsOfType<T>();

        /// <summary>
        /// Returns True if the Entity has a decorator of type T.
        /// </summary>
        bool HasDecoratorOfType<T>();

        /// <summary>
        /// Returns True if the Entity has the supplied tag.
        /// </summary>
        bool HasTag(string tag);

        /// <summary>
        /// Returns True if the entity has all of the tags within the provided tag list.
        /// </summary>
        bool HasAllTags(List<string> tags);

        /// <summary>
        /// Returns True if the entity has any of the tags within the provided tag list.
        /// </summary>
        bool HasAnyTag(List<string> tags);

        /// <summary>
        /// Returns True if the entity has a tag that belongs to one of the supplied contexts.
        /// </summary>
        bool HasContext(params string[] contextTags);

        /// <summary>
        /// Returns the Display Name of the Entity. This is defined by the LabelComponentDecorator.
        /// </summary>
        string DisplayName { get;}

        /// <summary>
        /// Returns the tags that exist within this entity as a list.
        /// </summary>
        List<string> GetTags();

        /// <summary>
        /// Returns a System.Type rather than an instance, so any creation or lookup of the view is
        /// left to the caller.
        /// </summary>
        Type GetViewType();

    }
}
