/*
 * Thin wrappers that log each tracked action or state to the Unity console and forward it to
 * ADBMobile, converting the optional string context into the object-valued dictionary the SDK
 * calls take.
 */
using System.Collections.Generic;
using System.Linq;

using com.adobe.mobile;

using UnityEngine;


namespace Turtles
{
    public static class Analytics
    {        
        public static void TrackAction(string actionName, Dictionary<string, string> context = null)
        {
            Debug.Log($"[ANALYTICS] => Tracked action {actionName}");

            if (context == null)
            {
                ADBMobile.TrackAction(actionName, null);
            }
            else
            {
                // ToDictionary copies the entries into a new dictionary with object values; a null
                // context is passed on as null instead.
                ADBMobile.TrackAction(actionName, context.ToDictionary(item => item.Key, item => item.Value as object));
            }
        }

        public static void TrackState(string stateName, Dictionary<string, string> context = null)
        {
            Debug.Log($"[ANALYTICS] => Tracked state {stateName}");

            if (context == null)
            {
                ADBMobile.TrackState(stateName, null);
            }
            else
            {
                ADBMobile.TrackState(stateName, context.ToDictionary(item => item.Key, item => item.Value as object));
            }
        }
    }
}
