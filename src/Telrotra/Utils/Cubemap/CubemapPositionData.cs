using System;
using UnityEngine;

namespace Telrotra.Utils.Cubemap
{
    /// <summary>
    /// Data storage for the cubemap position serivce, contains a mapping of all cubemaps in the game to their weld positions.
    /// </summary>
    public class CubemapPositionData : ScriptableObject
    {
        [SerializeField]
        private CubemapEntry[] entries;
        /// <summary>
        /// This is a single resolution for the whole asset, alongside the per-entry
        /// CachedResolution.
        /// </summary>
        [SerializeField]
        private int resolution = 1024;

        public CubemapEntry[] Entries => entries;
        public int Resolution => resolution;

        [Serializable]
        public class CubemapEntry
        {
            [SerializeField]
            public UnityEngine.Object Position;
            [SerializeField]
            public UnityEngine.Cubemap Cubemap;
            /// <summary>
            /// These cached values are stored per entry, and this class never recomputes them when
            /// Resolution changes.
            /// </summary>
            [SerializeField]
            public Vector3 CachedPosition;
            [SerializeField]
            public int CachedResolution;
        }
    }
}
