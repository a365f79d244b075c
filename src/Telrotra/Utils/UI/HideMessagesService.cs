/*
 * Counts hide requests by requester object. OnHide fires when the first requester arrives and
 * OnShow when the last one is released, and Visible is true while none remain.
 */
using Telrotra.Utils.Services;
using System;
using System.Collections.Generic;

namespace Telrotra.Utils.UI
{
    public class HideMessagesService : IService
    {
        /// <summary>
        /// The empty delegates let both events be raised when nothing is subscribed.
        /// </summary>
        public event Action OnHide = delegate { };
        public event Action OnShow = delegate { };

        public bool Visible
        {
            get { return this.requesters.Count == 0; }
        }

        private HashSet<object> requesters = new HashSet<object>();

        public void RequestHide(object requester)
        {
            // A second request from the same requester is ignored, so each requester counts once.
            if (!this.requesters.Contains(requester))
            {
                if (this.requesters.Count == 0)
                {
                    // Raised before the add, so handlers still read Visible as true.
                    this.OnHide();
                }
                this.requesters.Add(requester);
            }
        }

        public void ReleaseHide(object requester)
        {
            if (this.requesters.Contains(requester))
            {
                if (this.requesters.Count == 1)
                {
                    // Raised before the removal, so handlers still read Visible as false.
                    this.OnShow();
                }
                this.requesters.Remove(requester);
            }
        }
    }
}
