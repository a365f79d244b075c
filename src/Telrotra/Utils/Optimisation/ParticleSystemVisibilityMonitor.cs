/*
 * Tracks whether Unity reports this object's renderer as visible to any camera, and caches the
 * ParticleSystem on the same object; it counts as visible from Awake until told otherwise.
 */
using UnityEngine;

namespace Telrotra.Utils.Optimisation
{
	public class ParticleSystemVisibilityMonitor : MonoBehaviour
	{
		public bool IsVisible { get; private set; }

		public ParticleSystem ParticleSystem { get; private set; }

		protected void Awake()
		{
			ParticleSystem = GetComponent<ParticleSystem>();
			IsVisible = true;
		}

		protected void OnBecameVisible()
		{
			IsVisible = true;
		}

		protected void OnBecameInvisible()
		{
			IsVisible = false;
		}
	}
}
