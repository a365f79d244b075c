using System;
using UnityEngine;
using Object = UnityEngine.Object;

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

            private void Update()
            {
                Service?.UpdateEvent?.Invoke();
            }

            private void LateUpdate()
            {
                Service?.LateUpdateEvent?.Invoke();
            }

            private void FixedUpdate()
            {
                Service?.FixedUpdateEvent?.Invoke();
            }

            private void OnGUI()
            {
                Service?.GUIEvent?.Invoke();
            }

            private void OnApplicationFocus(bool hasFocus)
            {
                Service?.ApplicationFocusEvent?.Invoke(hasFocus);
            }

            private void OnApplicationPause(bool pauseStatus)
            {
                Service?.ApplicationPauseEvent?.Invoke(pauseStatus);
            }

            private void OnApplicationQuit()
            {
                Service?.ApplicationQuitEvent?.Invoke();
            }

            private void OnRenderObject()
            {
                Service?.RenderObjectEvent?.Invoke();
            }

            private void OnDrawGizmos()
            {
                Service?.DrawGizmosEvent?.Invoke();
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
            var hostObject = new GameObject(nameof(UnityCallbackService));
            hostObject.hideFlags = HideFlags.HideInHierarchy;
            // DontDestroyOnLoad only applies in play mode.
            if (Application.isPlaying) Object.DontDestroyOnLoad(hostObject);
            host = hostObject.AddComponent<CallbackHost>();
            host.Service = this;
        }

        public void Dispose()
        {
            if (host == null) return;

            host.Service = null;
            // Destroy is only allowed in play mode.
            if (Application.isPlaying) Object.Destroy(host.gameObject);
            else Object.DestroyImmediate(host.gameObject);
            host = null;
        }
    }
}
