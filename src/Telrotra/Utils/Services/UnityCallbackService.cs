using System;
using UnityEngine;

namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Raises each event from the Unity message of the same name, received by a hidden host
    /// object of its own that survives scene loads. Disposing it (the service locator does so when
    /// it is disposed) destroys the host, and no event is raised after that.
    /// </summary>
    public class UnityCallbackService : ICallbackService, IDisposable
    {
        /// <summary>
        /// Receives the Unity messages and forwards them to its service.
        /// </summary>
        private class CallbackHost : MonoBehaviour
        {
            public UnityCallbackService Service;

            /// <summary>
            /// Each handler is called on its own, as Unity calls each behaviour's message: one that
            /// throws is logged and the others still run.
            /// </summary>
            private static void Raise(Delegate handlers, params object[] args)
            {
                if (handlers == null) return;
                foreach (Delegate handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(args);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }

            private void Update()
            {
                Raise(Service?.UpdateEvent);
            }

            private void LateUpdate()
            {
                Raise(Service?.LateUpdateEvent);
            }

            private void FixedUpdate()
            {
                Raise(Service?.FixedUpdateEvent);
            }

            private void OnGUI()
            {
                Raise(Service?.GUIEvent);
            }

            private void OnApplicationFocus(bool hasFocus)
            {
                Raise(Service?.ApplicationFocusEvent, hasFocus);
            }

            private void OnApplicationPause(bool pauseStatus)
            {
                Raise(Service?.ApplicationPauseEvent, pauseStatus);
            }

            private void OnApplicationQuit()
            {
                Raise(Service?.ApplicationQuitEvent);
            }

            private void OnRenderObject()
            {
                Raise(Service?.RenderObjectEvent);
            }

            private void OnDrawGizmos()
            {
                Raise(Service?.DrawGizmosEvent);
            }
        }

        private CallbackHost host;

        public event Action GUIEvent;
        public event Action<bool> ApplicationFocusEvent;
        public event Action<bool> ApplicationPauseEvent;
        public event Action ApplicationQuitEvent;
        public event Action RenderObjectEvent;
        public event Action DrawGizmosEvent;
        public event Action UpdateEvent;
        public event Action FixedUpdateEvent;
        public event Action LateUpdateEvent;

        public UnityCallbackService()
        {
            host = CoroutineService.CreateHost<CallbackHost>(nameof(UnityCallbackService));
            host.Service = this;
        }

        public void Dispose()
        {
            if (host == null) return;

            host.Service = null;
            CoroutineService.DestroyHost(host.gameObject);
            host = null;
        }
    }
}
