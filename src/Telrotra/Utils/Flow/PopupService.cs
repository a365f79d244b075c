/*
 * Looks up popup flow layers by identifier and theme and pushes them onto the top layer of the
 * registered FlowLayerStack, keeping one close callback for each pushed layer. The string overload
 * of ShowDialog picks a configuration and delegates to the StateMachineData overload. That
 * overload subscribes to the layer's deactivation. When that layer itself is deactivated, the
 * subscription and the stored callback are removed and the callback runs. The constructor checks
 * the configurations once and throws if any entry resolves to a null layer.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class PopupService : IService
    {
        /// <summary>
        /// One entry per open popup layer, added when the layer is pushed and removed when that
        /// layer deactivates.
        /// </summary>
        private Dictionary<ILayerActivator, Action<ILayerActivator>> callbacks = new Dictionary<ILayerActivator, Action<ILayerActivator>>();
        private IPopupConfiguration[] configurations;
        private FlowLayerService flowLayerService;

        public PopupService(IPopupConfiguration[] configurations, FlowLayerService flowLayerService)
        {
            this.configurations = configurations;
            this.flowLayerService = flowLayerService;

            foreach (var configuration in configurations)
            {
                if (configuration.FlowLayer == null)
                {
                    throw new NullReferenceException("Entry with identifiers " + configuration.Identifiers.AllToString(true) + " has a null layer configured.");
                }
            }
        }

        public bool HasDialog(string popupType, string popupTheme = PopupThemes.ANY)
        {
            foreach (var configuration in configurations)
            {
                if (configuration.Identifiers.Contains(popupType))
                {
                    // The theme matches when either side is ANY or both are equal; for example, a
                    // request for "DEFAULT" matches entries themed "DEFAULT" or "ANY".
                    if (configuration.ThemeID == PopupThemes.ANY || popupTheme == PopupThemes.ANY || configuration.ThemeID == popupTheme)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public ILayerActivator ShowDialog(string popupType, Action<ILayerActivator> closeCallback = default, string popupTheme = PopupThemes.ANY, bool usePrivateCommunicationChannel = true)
        {
            // Replaced with a no-op so that the failure path below can always call it.
            closeCallback = closeCallback ?? new Action<ILayerActivator>((a) => { });
            foreach (var configuration in configurations)
            {
                // Configurations are checked in array order, and the first theme-and-identifier
                // match wins.
                if (configuration.ThemeID == PopupThemes.ANY || popupTheme == PopupThemes.ANY || configuration.ThemeID == popupTheme)
                {
                    foreach (var id in configuration.Identifiers)
                    {
                        if (id == popupType)
                        {
                            return ShowDialog(configuration.FlowLayer, closeCallback, usePrivateCommunicationChannel);
                        }
                    }
                }
            }
            LogUtil.Error(LogChannels.SYSTEM, this, "No popup layer configured for popup type: " + popupType + " with theme " + popupTheme, null);
            // On lookup failure the callback is invoked with null, so callers waiting for a close
            // still proceed.
            closeCallback(null);
            return null;
        }

        public ILayerActivator ShowDialog(StateMachineData popupLayer, Action<ILayerActivator> closeCallback = default, bool usePrivateCommunicationChannel = true)
        {
            if (flowLayerService.Stack == null)
            {
                LogUtil.Error(LogChannels.JENKINS, this, "No FlowLayerStack registered. Make sure there is one available in the Scene hierarchy.");
                // Unlike the lookup failure above, this path returns null without invoking
                // closeCallback.
                return null;
            }

            var layer = flowLayerService.Stack.Activator.TopLayer.PushStateMachine(popupLayer, usePrivateCommunicationChannel, true);
            // Dictionary.Add throws if the same layer is already tracked.
            callbacks.Add(layer, closeCallback);
            layer.LayerDeactivatedEvent += OnLayerDeactivatedEvent;
            return layer;
        }

        private void OnLayerDeactivatedEvent(ILayerActivator layerActivator, bool isChildLayer)
        {
            // only handle explicit dialog popping now. The state machine should handle doing this properly.
            if (isChildLayer)
            {
                return;
            }
            layerActivator.LayerDeactivatedEvent -= OnLayerDeactivatedEvent;
            // The entry exists because ShowDialog adds it before subscribing.
            var callback = callbacks[layerActivator];
            callbacks.Remove(layerActivator);

            // invoke callbacks last, to prevent semi-random exceptions advancing state machine when it shouldn't (ie: because it's already closed)
            callback?.Invoke(layerActivator);
        }
    }
}
