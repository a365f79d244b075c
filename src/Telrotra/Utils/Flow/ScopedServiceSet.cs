/*
 * An asset holding scoped-service type names; ScopedServiceAction loads it by GUID and merges its
 * entries into its own Services list.
 */
using System.Collections.Generic;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Filter;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class ScopedServiceSet : ScriptableObject
    {
        [TypeFilter(typeof(IScopedService))]
        [SerializeField] private List<string> services = default;

        public IList<string> Services => services;
    }
}
