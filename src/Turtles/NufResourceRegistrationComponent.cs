/*
 * Registers the resources listed in the inspector with the resource service on Awake, using this
 * component as their context. On destroy it removes that context. The flow states look up these
 * resources by tag to know which screens are present.
 */
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufResourceRegistrationComponent : MonoBehaviour
	{
		[SerializeField]
		private List<NufResourceService.NufResource> resources;

		private NufResourceService nufResourceService;

		protected void Awake()
		{
			this.nufResourceService = GlobalServiceLocator.Instance.Get<NufResourceService>(null);

			foreach (NufResourceService.NufResource resource in this.resources)
			{
				// Passing this component as the context ties each registration to it, so that
				// removing the context clears them together.
				this.nufResourceService.RegisterResource(resource, this);
			}
		}

		protected void OnDestroy()
		{
			foreach (NufResourceService.NufResource resource in this.resources)
			{
				this.nufResourceService.RemoveContext(this);
			}
		}
	}
}
