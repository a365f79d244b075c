// Stand-in of the Adobe Mobile analytics plug-in (com.adobe.mobile.ADBMobile): nothing leaves the device. Every call
// the game makes is kept, in order, in ADBMobile.Calls (readable by tests) and logged with Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.adobe.mobile
{
    public static class ADBMobile
    {
        public enum ADBPrivacyStatus
        {
            MOBILE_PRIVACY_STATUS_OPT_IN
        }

        /// <summary>One call as it was received: the method, its name or value argument, and a copy of its data.</summary>
        public class Call
        {
            public string Method { get; }
            public string Name { get; }
            public IReadOnlyDictionary<string, object> Data { get; }

            internal Call(string method, string name, Dictionary<string, object> data)
            {
                Method = method;
                Name = name;
                Data = data == null ? null : new Dictionary<string, object>(data);
            }

            public override string ToString()
            {
                string data = Data == null ? "" : " {" + string.Join(", ", Data.Select(pair => pair.Key + "=" + pair.Value)) + "}";
                return Method + (Name == null ? "" : " " + Name) + data;
            }
        }

        private static readonly List<Call> calls = new List<Call>();

        /// <summary>Every call received since the start, oldest first.</summary>
        public static IReadOnlyList<Call> Calls => calls;

        public static void SetContext()
        {
            Keep(nameof(SetContext), null, null);
        }

        /// <summary>Starts (or resumes) a lifecycle session; the data is sent along with its start.</summary>
        public static void CollectLifecycleData(Dictionary<string, object> contextData = null)
        {
            Keep(nameof(CollectLifecycleData), null, contextData);
        }

        public static void PauseCollectingLifecycleData()
        {
            Keep(nameof(PauseCollectingLifecycleData), null, null);
        }

        public static void SetDebugLogging(bool enabled)
        {
            Keep(nameof(SetDebugLogging), enabled.ToString(), null);
        }

        public static void SetPrivacyStatus(ADBPrivacyStatus status)
        {
            Keep(nameof(SetPrivacyStatus), status.ToString(), null);
        }

        public static void TrackAction(string action, Dictionary<string, object> contextData)
        {
            Keep(nameof(TrackAction), action, contextData);
        }

        public static void TrackState(string state, Dictionary<string, object> contextData)
        {
            Keep(nameof(TrackState), state, contextData);
        }

        private static void Keep(string method, string name, Dictionary<string, object> data)
        {
            var call = new Call(method, name, data);
            calls.Add(call);
            Debug.Log("[ADBMobile] " + call);
        }
    }
}
