/*
 * A service asset that maps challenges to localized notification texts and schedules or cancels
 * them through the local notification service. Notification ids are the challenge, an underscore,
 * then an extra id. It keeps whether authorization was ever requested in its own data packet, so
 * the prompt is requested once across sessions. An in-memory flag records a decline during this
 * session. InjectDependencies must run first, since it loads that packet.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;
using UnityEngine;
using I2.Loc;
using Turtles.Notifications;

namespace Turtles
{
	public class TurtlesNotifications : ScriptableObject, IService
	{
		public const string TURTLES_NOTIFICATIONS = "TURTLES_NOTIFICATIONS";
		public const string REQUESTED_AUTHORIZATION = "REQUESTED_AUTHORIZATION";

		/// <summary>
		/// Lookups return the first entry whose challenge matches, so a later duplicate entry for
		/// the same challenge is never used.
		/// </summary>
		[SerializeField]
		private List<NotificationCollection> notifications;
	    
		private LocalNotificationService localNotificationService;
		private LocalDataManager localDataManager;
		private DataPacket dataPacket;

		public bool RequestedAuthorization { get; private set; }
		
		public bool HasDeniedAuthorizationThisSession { get; private set; }
    
		[Serializable]
		public class TitleDescriptionPair
		{
			[SerializeField]
			[TermsPopup]
			private string title;
			[SerializeField]
			[TermsPopup]
			private string description;

			public string Title
			{
				get
				{
					// Title and Description translate the stored term on every read, so the text
					// follows the current language.
					return LocalizationManager.GetTermTranslation(this.title, true, 0, true, false, null, null);
				}
			}

			public string Description
			{
				get
				{
					return LocalizationManager.GetTermTranslation(this.description, true, 0, true, false, null, null);
				}
			}
		}

		[Serializable]
		public class NotificationCollection
		{
			[SerializeField]
			private Challenge challenge;
			[SerializeField]
			private List<TitleDescriptionPair> titleDescriptionPairs;

			public Challenge Challenge
			{
				get
				{
					return this.challenge;
				}
			}

			/// <summary>
			/// Returns null for a missing or empty list. Otherwise it picks uniformly: with 3
			/// pairs, Random.Range(0, 3) yields 0, 1 or 2.
			/// </summary>
			public TitleDescriptionPair GetRandomPair()
			{
				if (this.titleDescriptionPairs != null && this.titleDescriptionPairs.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, this.titleDescriptionPairs.Count);
					return this.titleDescriptionPairs[index];
				}
				return null;
			}
			/// <summary>
			/// Returns null for a missing or empty list. Otherwise the index must lie within the
			/// list, or the list indexer throws.
			/// </summary>
			public TitleDescriptionPair GetPair(int index)
			{
				if (this.titleDescriptionPairs != null && this.titleDescriptionPairs.Count > 0)
				{
					return this.titleDescriptionPairs[index];
				}
				return null;
			}
		}

		public void InjectDependencies(LocalNotificationService localNotificationService, LocalDataManager localDataManager)
		{
			this.localNotificationService = localNotificationService;
			this.localDataManager = localDataManager;
			this.dataPacket = localDataManager.GetDataPacket(TURTLES_NOTIFICATIONS);
			// Restores the stored request flag. The decline flag is not stored and starts false in
			// each session.
			this.RequestedAuthorization = this.dataPacket.GetBool(REQUESTED_AUTHORIZATION);
		}
	
		public bool ScheduleNotification(Challenge challenge, DateTime when, string extraId = "")
		{
			TurtlesNotifications.NotificationCollection notificationCollection = GetNotificationCollection(challenge);
			if (notificationCollection == null)
			{
				Debug.LogWarning(string.Format("No notification collection found for {0}, make sure the scriptable object is set up.", challenge));
				return false;
			}
			TurtlesNotifications.TitleDescriptionPair randomPair = notificationCollection.GetRandomPair();
			// For example, a challenge named Foo gives the id Foo_3 with extraId 3 and Foo_ with
			// the default extraId. SpecifyKind relabels the time as UTC without converting it.
			return this.localNotificationService.ScheduleNotification(string.Format("{0}_{1}", challenge, extraId), randomPair.Title, randomPair.Description, DateTime.SpecifyKind(when, DateTimeKind.Utc), true);
		}
		public bool ScheduleNotification(Challenge challenge, DateTime when, int pairIndex, string extraId = "")
		{
			TurtlesNotifications.NotificationCollection notificationCollection = GetNotificationCollection(challenge);
			if (notificationCollection == null)
			{
				Debug.LogWarning(string.Format("No notification collection found for {0}, make sure the scriptable object is set up.", challenge));
				return false;
			}
			TurtlesNotifications.TitleDescriptionPair pair = notificationCollection.GetPair(pairIndex);
			Debug.Log(pair.Title);
			// Unlike the random-pair overload, this one passes false as the last argument to the
			// notification service.
			return this.localNotificationService.ScheduleNotification(string.Format("{0}_{1}", challenge, extraId), pair.Title, pair.Description, DateTime.SpecifyKind(when, DateTimeKind.Utc), false);
		}
		public bool CancelNotification(Challenge challenge, string extraId = "")
		{
			if (GetNotificationCollection(challenge) == null)
			{
				Debug.LogWarning(string.Format("No notification collection found for {0}_{1}, make sure the scriptable object is set up.", challenge, extraId));
				return false;
			}

			// Builds the id the same way scheduling does, so the same challenge and extraId cancel
			// that notification.
			return this.localNotificationService.CancelNotification(challenge + "_" + extraId);
		}
		
		public bool CancelAllNotifications(Challenge challenge)
		{
			if (GetNotificationCollection(challenge) == null)
			{
				Debug.LogWarning(string.Format("No notification collection found for {0}, make sure the scriptable object is set up.", challenge));
				return false;
			}

			// Passes only the challenge name, so every scheduled id containing it is cancelled,
			// whatever its extraId.
			return this.localNotificationService.CancelAllNotificationsThatContainId(challenge.ToString());
		}

		public void RequestAuthorization(LocalNotificationService.AuthorizationDelegate onCompletedCallback)
		{
			// After the first request, the callback gets the current authorization at once instead
			// of prompting again.
			if (this.RequestedAuthorization)
			{
				onCompletedCallback?.Invoke(this.localNotificationService.Authorized);
				return;
			}
			this.localNotificationService.RequestAuthorization(onCompletedCallback);
			// The flag is set and saved as soon as the request call returns, whatever the player
			// answers later.
			this.RequestedAuthorization = true;
			this.dataPacket.Set(REQUESTED_AUTHORIZATION, this.RequestedAuthorization);
			this.localDataManager.Save(this.dataPacket);
		}

		public void AnnounceAuthorizationDenied()
		{
			this.HasDeniedAuthorizationThisSession = true;
		}
		
		public TurtlesNotifications.NotificationCollection GetNotificationCollection(Challenge challenge)
		{
			// Linear search that returns null when no entry matches; the methods above log a
			// warning and return false in that case.
			foreach (NotificationCollection notificationCollection in this.notifications)
			{
				if (notificationCollection.Challenge == challenge)
				{
					return notificationCollection;
				}
			}
			return null;
		}
	}
}
