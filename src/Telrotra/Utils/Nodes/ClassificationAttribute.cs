/*
 * Tags types with a classification string and looks tagged types up by reflection.
 * GetAllInheritingTypes filters a base type's inheritors by classification, and a type tagged Any
 * matches every filter. GetAllClassifications collects the distinct tags found among inheritors.
 * GetClassificationsFor merges those lists for several base types and puts the hidden
 * classification first.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using Telrotra.Utils.Reflection;

namespace Telrotra.Utils.Nodes
{
    /// <summary>
    /// Used to tag a type with a classification. 
    /// </summary>
    public class ClassificationAttribute : Attribute
    { 
        /// <summary>
        /// HIDDEN, ALL and DEFAULT hold the same string, so comparing against any one of them also
        /// matches the other two. Only ANY has a different value.
        /// </summary>
        public const string HIDDEN_CLASSIFICATION = "All"; 
        public const string ALL_CLASSIFICATION = "All"; 
        public const string ANY_CLASSIFICATION = "Any"; 
        public const string DEFAULT_CLASSIFICATION = "All"; 
        
        public readonly string classification;

        public ClassificationAttribute(string classification)
        {
            this.classification = classification;
        }

        /// <summary>
        /// Returns all <see cref="Type"/> with the given classification from all inheritors of <typeparamref name="T"/>. 
        /// </summary>
        public static List<Type> GetAllInheritingTypes<T>(string classification = null)
        {
            return GetAllInheritingTypes(typeof(T), classification);
        }

        /// <summary>
        /// Returns all <see cref="Type"/> with the given classification from all inheritors of <paramref name="type"/>. 
        /// </summary>
        public static List<Type> GetAllInheritingTypes(Type type, string classification = null)
        {
            IEnumerable<Type> inheriting = Reflect.AllTypesFrom(type, null, false, true, false);

            // A null or empty classification means no filter: every inheritor is returned, whether
            // tagged or not.
            if (string.IsNullOrEmpty(classification))
            {
                return new List<Type>(inheriting);
            }

            List<Type> result = new List<Type>();

            foreach (Type t in inheriting)
            {
                // With inherit set to true, a type that has no tag of its own picks up the tag of
                // its base class.
                foreach (object att in t.GetCustomAttributes(true))
                {
                    if (att is ClassificationAttribute o)
                    {
                        if (o.classification == classification || o.classification == ANY_CLASSIFICATION)
                        {
                            result.Add(t);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns all classifications in <typeparamref name="T"/>
        /// </summary>
        public static List<string> GetAllClassifications<T>()
        {
            return GetAllClassifications(typeof(T));
        }

        /// <summary>
        /// Returns all classifications in <paramref name="type"/>
        /// </summary>
        public static List<string> GetAllClassifications(Type type)
        {
            IEnumerable<Type> inheriting = Reflect.AllTypesFrom(type, null, false, true, false);

            List<string> result = new List<string>();

            foreach (Type t in inheriting)
            {
                foreach (object att in t.GetCustomAttributes(true))
                {
                    // The Contains check keeps each classification once, in the order it was first
                    // met.
                    if (att is ClassificationAttribute o && !result.Contains(o.classification))
                    {
                        result.Add(o.classification);
                    }
                }
            }

            return result;
        }

        public static List<string> GetClassificationsFor(params Type[] types)
        {
            List<string> classifications = new List<string>();

            foreach (Type type in types)
            {
                // The per-type lists are concatenated without merging, so a classification found
                // under two of the types appears twice.
                classifications.AddRange(GetAllClassifications(type));
            }
            
            classifications.Remove(HIDDEN_CLASSIFICATION);
            classifications.Remove(ANY_CLASSIFICATION);
            
            // Example for one type yielding {Combat, All, Any}: removing All and then Any leaves
            // {Combat}, and this insert gives {All, Combat}. With no types passed the result is
            // just {All}.
            classifications.Insert(0, HIDDEN_CLASSIFICATION);
            return classifications;
        }
    }
}
