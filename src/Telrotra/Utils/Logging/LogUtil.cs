using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Logging
{
    /// <summary>
    /// Error logging with a tag and the sender's type name in front of the message, e.g.
    /// "[System] SpawnService: Context passed null gameobject".
    /// </summary>
    public static class LogUtil
    {
        public const string SYSTEM = "[System]";

        public static void Error(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Without a context, a sender that is itself a Unity object is given as the context, so
        /// the log entry points at it.
        /// </summary>
        public static void Error(string tag, object sender, string message, Object context = null)
        {
            Debug.LogError(Format(tag, sender, message), context != null ? context : sender as Object);
        }

        public static void Error(string tag, object sender, Exception exception)
        {
            Error(tag, sender, exception != null ? exception.ToString() : "null exception");
        }

        private static string Format(string tag, object sender, string message)
        {
            string prefix = string.IsNullOrEmpty(tag) ? "" : tag + " ";
            if (sender != null)
            {
                prefix += sender.GetType().Name + ": ";
            }
            return prefix + message;
        }
    }
}
