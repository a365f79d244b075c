/*
 * Identifies a category of actor state history by name, with a display color. Equals and
 * GetHashCode use only Name, so two values with the same name but different colors compare equal
 * and hash alike; a null Name hashes to 0.
 */
using Telrotra.Utils.Reflection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// Used to identify a type of Actor State. These are defined by hand in ActorStateHistoryTypes.cs
    /// </summary>
    public struct ActorStateHistoryType
    {
        public readonly string Name;
        public readonly Color Color;

        public ActorStateHistoryType(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Only an exact ActorStateHistoryType matches; any other type is unequal.
            if (obj.GetType() != typeof(ActorStateHistoryType))
                return false;

            ActorStateHistoryType other = (ActorStateHistoryType)obj;
            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
