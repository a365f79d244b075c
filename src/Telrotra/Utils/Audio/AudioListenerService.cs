/*
 * ClaimListener and ReleaseListener only edit the claimant list and then call Attach, which moves
 * the listener to the last live claimant. The list is ordered oldest claim first, so its end is
 * the current holder. The listener GameObject is created on the first claim and reused afterwards;
 * Dispose destroys it and forgets every claimant.
 */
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

        public void ClaimListener(Transform holder)
        {
            // Removing first keeps each transform in the list once and moves a repeated claim to
            // the end.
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
            if (listener != null)
            {
                Object.Destroy(listener.gameObject);
            }
            listener = null;
        }

        private void Attach()
        {
            // Destroyed transforms compare equal to null in Unity, so they are dropped here.
            claimants.RemoveAll(claimant => claimant == null);
            Transform holder = claimants.Count > 0 ? claimants[claimants.Count - 1] : null;

            if (listener == null)
            {
                if (holder == null)
                {
                    // No listener object is created while nobody claims it.
                    return;
                }
                GameObject go = new GameObject("[AudioListener]");
                listener = go.AddComponent<AudioListener>();
            }

            if (holder != null)
            {
                listener.transform.SetParent(holder, false);
                listener.transform.localPosition = Vector3.zero;
                listener.transform.localRotation = Quaternion.identity;
                listener.enabled = true;
            }
            else
            {
                listener.transform.SetParent(null, false);
                // Unparented, it survives scene loads and waits, disabled, for the next claim.
                Object.DontDestroyOnLoad(listener.gameObject);
                listener.enabled = false;
            }
        }
    }
}
