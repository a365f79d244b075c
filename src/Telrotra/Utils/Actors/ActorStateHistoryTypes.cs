/*
 * Holds the predefined history types Biomechanic, Brain and Communication as static fields.
 * GetAvailableTypes builds its list by reflection over the fields Reflect.GetFieldInfos reports
 * for this class, keeping the static ones whose type can hold an ActorStateHistoryType and reading
 * their current values, so further static fields of this type that are reported are listed without
 * changing the method.
 */
using System.Collections.Generic;
using System.Reflection;
using Telrotra.Utils.Reflection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    public static class ActorStateHistoryTypes
    {
        public static ActorStateHistoryType Biomechanic = new ActorStateHistoryType("Biomechanic", Color.green);
        public static ActorStateHistoryType Brain = new ActorStateHistoryType("Brain", Color.yellow);
        public static ActorStateHistoryType Communication = new ActorStateHistoryType("Communication", Color.blue);

        public static List<ActorStateHistoryType> GetAvailableTypes()
        {
            List<ActorStateHistoryType> list = new List<ActorStateHistoryType>();

            foreach (FieldInfo info in Reflect.GetFieldInfos(typeof(ActorStateHistoryTypes)))
            {
                if (info.IsStatic && info.FieldType.IsAssignableFrom(typeof(ActorStateHistoryType)))
                {
                    ActorStateHistoryType type = (ActorStateHistoryType)info.GetValue(null);
                    list.Add(type);
                }
            }
            return list;
        }
    }
}
