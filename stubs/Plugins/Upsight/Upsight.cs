// Stand-in of the Upsight analytics and marketing plug-in (Upsight, UpsightLoggerLevel): nothing leaves the device.
// Every call the game makes is kept, in order, in Upsight.Calls (readable by tests) and logged with Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UpsightLoggerLevel
{
    Debug
}

public static class Upsight
{
    /// <summary>One call as it was received: the method, its scope or value argument, and a copy of its properties.</summary>
    public class Call
    {
        public string Method { get; }
        public string Scope { get; }
        public IReadOnlyDictionary<string, object> Properties { get; }

        internal Call(string method, string scope, Dictionary<string, object> properties)
        {
            Method = method;
            Scope = scope;
            Properties = properties == null ? null : new Dictionary<string, object>(properties);
        }

        public override string ToString()
        {
            string properties = Properties == null ? "" : " {" + string.Join(", ", Properties.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            return Method + (Scope == null ? "" : " " + Scope) + properties;
        }
    }

    private static readonly List<Call> calls = new List<Call>();

    /// <summary>Every call received since the start, oldest first.</summary>
    public static IReadOnlyList<Call> Calls => calls;

    public static void init()
    {
        Keep(nameof(init), null, null);
    }

    public static void setLoggerLevel(UpsightLoggerLevel level)
    {
        Keep(nameof(setLoggerLevel), level.ToString(), null);
    }

    public static void recordMilestoneEvent(string scope, Dictionary<string, object> properties)
    {
        Keep(nameof(recordMilestoneEvent), scope, properties);
    }

    public static void prepareBillboard(string scope)
    {
        Keep(nameof(prepareBillboard), scope, null);
    }

    private static void Keep(string method, string scope, Dictionary<string, object> properties)
    {
        var call = new Call(method, scope, properties);
        calls.Add(call);
        UnityEngine.Debug.Log("[Upsight] " + call);
    }
}
