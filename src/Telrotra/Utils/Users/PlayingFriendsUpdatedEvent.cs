/*
 * Event carrying a list of users; the list is stored as given, not copied.
 */
using Telrotra.Utils.Events;
using System.Collections.Generic;

namespace Telrotra.Utils.Users
{
	public class PlayingFriendsUpdatedEvent : IEvent
	{
		private List<IUser> friends;


		public List<IUser> Friends { get { return friends; } }


		public PlayingFriendsUpdatedEvent(List<IUser> friends)
		{
			this.friends = friends;
		}
	}
}
