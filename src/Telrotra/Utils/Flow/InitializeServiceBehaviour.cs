/*
 * On Start, resolves each service type listed in the inspector from the global service locator and
 * calls Start on those that implement IScopedService; other services are only fetched. Type names
 * are stored as strings and turned into types by LoadType each time Service is read.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Events;

namespace Telrotra.Utils.Flow
{
    public class InitializeServiceBehaviour : MonoBehaviour
    {
        [System.Serializable]
        public class ServiceToRequest
        {
            [TypeFilter(typeof(IService))]
            [SerializeField] string service = default;
            public Type Service { get { return service.LoadType(); } }
        }

        [SerializeField] List<ServiceToRequest> services = default;

        protected void Start()
        {
            foreach (var request in services)
            {
                var service = (IService)GlobalServiceLocator.Instance.Get(request.Service);
                if (service is IScopedService)
                {
                    ((IScopedService)service).Start();
                }
            }
        }
    }
}
