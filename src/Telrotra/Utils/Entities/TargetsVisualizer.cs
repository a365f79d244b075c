/*
 * TargetsVisualizer keeps a list of provider and target records for display. It raises OnUpdate
 * from Unity's gizmo pass while the object is selected, so listeners can refresh the list then.
 * Nothing here fills the list itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Entities
{
	public class TargetsVisualizer : MonoBehaviour
	{
		public event Action OnUpdate = () => { };
		
		[Serializable]
		public class Target
		{
			public string provider;
			public string currentTarget;
			public Transform reference;

            public Target(string provider, string currentTarget, Transform reference)
            {
                this.provider = provider;
                this.currentTarget = currentTarget;
                this.reference = reference;
            }
		}

		public List<Target> CurrentTargets = new List<Target>();

		/// <summary>
		/// Unity calls this only in the editor, and only when the object is selected.
		/// </summary>
		public void OnDrawGizmosSelected()
		{
			OnUpdate();
		}
	}
}
