using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// A <see cref="BiomechanicStateRule"/> that can be configured to target someone else other than its <see cref="Actor"/>
	/// </summary>
	public class BiomechanicStateOfTargetRule : BiomechanicStateRule
	{
		[SerializeField]
		[GuidResource(typeof(TargetDefinition))]
		private string targetDefinition;

		private ITargetProvider targetProvider;
		
		public override bool Valid
		{
			get
			{
				// Swaps the inherited biomechanics for the target's info when the target is an
				// Actor. Otherwise the previously set info is kept.
				var targetActor = targetProvider.Target as Actor;
				if (targetActor != null)
				{
					biomechanics = targetActor.GetInfo<BiomechanicStateInfo>();
				}

				return base.Valid;
			}
		}

		public override string DisplayName => $"{targetDefinition}: {base.DisplayName}";

		public override void OnActivate()
		{
			base.OnActivate();
			// The provider is fetched only on activation, so Valid needs OnActivate to run first.
			targetProvider = targetDefinition.GetTargetProvider(true);
		}
	}
}
