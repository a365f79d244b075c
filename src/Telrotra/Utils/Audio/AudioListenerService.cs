using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Keeps the game's one AudioListener on the transform that claimed it last. When that
    /// transform releases it (or is destroyed), it goes back to the previous claimant; with no
    /// claimant left it is switched off.
    /// </summary>
    public class AudioListenerService : IService, IDisposable
    {
        private readonly List<Transform> claimants = new List<Transform>();
        private AudioListener listener;

        public Transform CurrentHolder { get; private set; }

        public void ClaimListener(Transform holder)
        {
            if (holder == null)
            {
                return;
            }
            claimants.Remove(holder);
            claimants.Add(holder);
            Attach();
        }

        public void ReleaseListener(Transform holder)
        {
            claimants.Remove(holder);
            Attach();
        }

        public void Dispose()
        {
            claimants.Clear();
            CurrentHolder = null;
            if (listener != null)
            {
                Object.Destroy(listener.gameObject);
            }
            listener = null;
        }

        private void Attach()
        {
            claimants.RemoveAll(claimant => claimant == null);
            CurrentHolder = claimants.Count > 0 ? claimants[claimants.Count - 1] : null;

            if (listener == null)
            {
                if (CurrentHolder == null)
                {
                    return;
                }
                GameObject go = new GameObject("[AudioListener]");
                listener = go.AddComponent<AudioListener>();
            }

            if (CurrentHolder != null)
            {
                listener.transform.SetParent(CurrentHolder, false);
                listener.transform.localPosition = Vector3.zero;
                listener.transform.localRotation = Quaternion.identity;
                listener.enabled = true;
            }
            else
            {
                listener.transform.SetParent(null, false);
                Object.DontDestroyOnLoad(listener.gameObject);
                listener.enabled = false;
            }
        }
    }
}
