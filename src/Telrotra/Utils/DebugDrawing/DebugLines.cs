/*
 * Collects debug text lines in static storage shared by all instances: lines from Add are cleared
 * on each Update of an active instance, while keyed lines from SetFixed stay until overwritten.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.DebugDrawing 
{
    public class DebugLines : MonoBehaviour 
    {
        private static List<string> debugLines = new List<string>();
        private static  Dictionary<string, string> debugLinesFixed = new Dictionary<string, string>();

        void Update() 
        {
            debugLines.Clear();
        }

		public static void SetFixed(string key, string line)
		{
			// Indexer assignment replaces any existing line for the key instead of throwing on a
			// duplicate.
			debugLinesFixed[key] = line;
		}

		public static void Add(string line)
        {
            debugLines.Add(line);
        }
    }
}
