/*
 * A two-button screen that reports the player's choice on notifications, logging each press to
 * analytics. Accepting asks the notifications service for authorization and forwards the result as
 * an accepted or declined event. Declining marks the session as denied and sends a declined event
 * at once. Dependencies must be injected before either button is pressed.
 */
using System.Collections.Generic;
using Telrotra.Utils.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class NotificationAuthorizationScreen : MonoBehaviour
	{
		[SerializeField] private Button declineButton;
		[SerializeField] private Button acceptButton;

		private TurtlesNotifications turtlesNotifications;
		private IEventDispatcher communicationChannel;

		public void InjectDependencies(TurtlesNotifications turtlesNotifications, IEventDispatcher communicationChannel)
		{
			this.turtlesNotifications = turtlesNotifications;
			this.communicationChannel = communicationChannel;
		}
		
	    protected void Start()
	    {
		    this.declineButton.onClick.AddListener(OnDecline);
		    this.acceptButton.onClick.AddListener(OnAccept);
	    }
	    
	    protected void OnDestroy()
	    {
		    // Removes the listeners added in Start, so the buttons stop calling into this object
		    // once it is destroyed.
		    this.declineButton.onClick.RemoveListener(OnDecline);
		    this.acceptButton.onClick.RemoveListener(OnAccept);
	    }
	    
	    private void OnAccept()
	    {
		    Analytics.TrackAction("AllowNotifications", new Dictionary<string, string>()
		    {
			    { "NotificationResult", "accepted" }
		    });
		    this.turtlesNotifications.RequestAuthorization(OnCompletedRequestingAuthorization);
	    }
	    
	    private void OnDecline()
	    {
		    Analytics.TrackAction("AllowNotifications", new Dictionary<string, string>()
		    {
			    { "NotificationResult", "refused" }
		    });
		    this.turtlesNotifications.AnnounceAuthorizationDenied();
		    this.communicationChannel.Invoke(new DeclinedNotificationAuthorizationEvent());
	    }

	    /// <summary>
	    /// Callback from the authorization request. A refusal here goes out as the same declined
	    /// event that the decline button sends.
	    /// </summary>
	    private void OnCompletedRequestingAuthorization(bool accepted)
	    {
		    if (accepted)
		    {
			    this.communicationChannel.Invoke(new AcceptedNotificationAuthorizationEvent());
		    }
		    else
		    {
			    this.communicationChannel.Invoke(new DeclinedNotificationAuthorizationEvent());
		    }
	    }
    }
}
