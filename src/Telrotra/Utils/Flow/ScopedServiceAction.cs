/*
 * Starts and stops IScopedService instances for a scope context, based on what all actions in that
 * scope ask for. InjectDependencies must run first: it stores the shared ScopedServiceManager and
 * the locator. It also builds Services from the direct type names plus those of each
 * ScopedServiceSet asset. Whenever the scope starts, stops or changes its leading action,
 * EnsureServices merges the Services of all actions in scope and resolves them. It then hands the
 * list to the manager under this context, which injects and starts new services and removes and
 * stops those no longer listed.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class ScopedServiceAction : ScopedStateAction<ScopedServiceAction>, IInjectorInteractor
    {
        [GuidResource(typeof(ScopedServiceSet))]
        [SerializeField] private List<string> serviceSets = default;

        [TypeFilter(typeof(IScopedService))]
        [SerializeField] private List<string> services = default;

        private ScopedServiceManager scopedServiceManager = default;
        private IDependencyInjector serviceLocator = default;
        private InterfaceInjectorHandle injector = default;

        public List<Type> Services { get; private set; }

        public void InjectDependencies(ScopedServiceManager scopedServiceManager, IDependencyInjector serviceLocator)
        {
            this.scopedServiceManager = scopedServiceManager;
            this.serviceLocator = serviceLocator;
            // Services is rebuilt from scratch here, so a repeated call replaces the earlier type
            // list.
            Services = new List<Type>();
            AddServices(services);
            for (int i = 0; i < serviceSets.Count; i++)
            {
                ScopedServiceSet set = serviceSets[i].LoadGUIDIfAvailable<ScopedServiceSet>();
                // A set whose GUID does not load is skipped without an error.
                if (set != null)
                {
                    AddServices(set.Services);
                }
            }
        }

        public void RegisterInjector(InterfaceInjectorHandle injector)
        {
            this.injector = injector;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();
            EnsureServices();
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            EnsureServices();
        }

        protected override void OnLeadingScopedActionChanged(ScopedServiceAction newLeadingAction, bool isNewAction)
        {
            base.OnLeadingScopedActionChanged(newLeadingAction, isNewAction);
            EnsureServices();
        }

        private void EnsureServices()
        {
            // The HashSet removes types requested by more than one action, so each service is
            // resolved once.
            var consolidatedTypeList = new HashSet<Type>();
            foreach (var action in actionsInScopeReadOnly)
            {
                consolidatedTypeList.UnionWith((action as ScopedServiceAction).Services);
            }

            var serviceList = new List<IScopedService>();
            foreach (var type in consolidatedTypeList)
            {
                var service = (IScopedService)serviceLocator.Get(type);
                serviceList.Add(service);
            }

            // The manager is shared and keyed by context, so a service still listed by another
            // context stays running when this one drops it.
            scopedServiceManager.UpdateObjects(context, serviceList,
                (IScopedService service) =>
                {
                    // The service is injected into the context before Start, and is removed from
                    // it before Stop.
                    injector.InjectForContext(context, service);
                    service.Start();
                }, (IScopedService service) =>
                {
                    injector.RemoveFromContext(context, service);
                    service.Stop();
                });
        }

        private void AddServices(IList<string> services)
        {
            foreach (var service in services)
            {
                // Null or empty entries are logged and skipped, so they never reach LoadType.
                if (string.IsNullOrEmpty(service))
                {
                    Debug.LogError("ScopedServiceAction >>  A ScopedService cannot be null or empty");
                    continue;
                }

                Services.Add(service.LoadType());
            }
        }
    }
}
