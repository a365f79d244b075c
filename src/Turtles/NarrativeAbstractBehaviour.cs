/*
 * Base for narrative UI elements. Awake fetches NarrativeService from the global locator, and
 * Start calls the virtual RefreshAll, which subclasses override to redraw. Each subclass exposes
 * its editable data as JSON through ICustomizableData.
 */
using System;
using UnityEngine;

namespace Turtles
{
	[DisallowMultipleComponent]
	public abstract class NarrativeAbstractBehaviour : MonoBehaviour
	{
		[SerializeField] private NarrativeHierarchySerializer narrativeHierarchySerializer;

		public abstract ICustomizableData CustomizableData { get; }

		protected NarrativeService narrativeService;

		protected void Awake()
		{
			// Outside play mode the service is not fetched, so narrativeService stays null.
			if (Application.isPlaying)
			{
				narrativeService = Telrotra.Utils.Services.GlobalServiceLocator.Instance.Get<NarrativeService>();
			}
		}

		protected void Start()
		{
			RefreshAll();
		}

		protected virtual void RefreshAll()
		{
		}

		/// <summary>
		/// Scans the serialized hierarchy in order and returns the object of the first entry with a
		/// matching Guid, or null if none matches.
		/// </summary>
		public GameObject TryGetCorrespondingObject(Guid guid)
		{
			for (int i = 0, count = narrativeHierarchySerializer.SerializedHierarchy.Count; i < count; i++)
			{
				if (narrativeHierarchySerializer.SerializedHierarchy[i].Guid == guid)
				{
					return narrativeHierarchySerializer.SerializedHierarchy[i].GameObj;
				}
			}

			return null;
		}

		protected NarrativeConfiguration GetNarrativeConfiguration()
		{
			return narrativeService.Configuration;
		}

		protected enum SideAlignment
		{
			Left,
			Right,
		}

		public interface ICustomizableData
		{
			string ToJson();

			void FromJson(string json);
		}
	}
}
