using System;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ResettableTurtleActorSpawner : ResettableActorSpawner
    {
		/// <summary>
		/// The turtle name comes from the actor factory configuration and must match a TurtleName
		/// member exactly. Enum.Parse throws on an empty or unknown name, which covers the empty
		/// default here.
		/// </summary>
		protected override void Start()
		{
			//For each turtle spawn on the map, check if it should be enabled or not
			//If it's not enabled then don't spawn it
			string turtlename = GlobalServiceLocator.Instance.Get<ActorFactoryLibrary>().GetActorFactory(ActorType).Configuration.GetString("TurtleName", "");
			TurtleName enumname = (TurtleName)Enum.Parse(typeof(TurtleName), turtlename);
			// A turtle disabled for the current level is never spawned, because base.Start is
			// skipped entirely.
			if (GlobalServiceLocator.Instance.Get<SnackPartyService>().Level.IsTurtleEnabled(enumname))
			{
				base.Start();
			}
		}
    }
}
