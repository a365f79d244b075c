/*
 * Creates or reuses a named child object under either the actor root or its graphic, both fetched
 * from the injector by identifier. It then sets that object's tag, layer, active state and local
 * transform from inspector values. An optional slash-separated parent path is walked first, and
 * any missing intermediate objects are created. Because existing objects are found by name,
 * running construction again reuses the same hierarchy.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class GameObjectConstructor : Constructor
	{
		public enum Relative
		{
			Root,
			Graphic
		}

		#region Inspector-serialized properties

		[SerializeField]
		private string name = "GameObject";
		[SerializeField]
		private Vector3 localPosition;
		[SerializeField]
		private Vector3 localRotation;
		[SerializeField]
		private Vector3 localScale = Vector3.one;
		[SerializeField]
		private string layer = "Default";
		[SerializeField]
		private string tag = "Untagged";
		[SerializeField]
		private bool active = true;
		[SerializeField]
		public Relative RelativeTo;
		[SerializeField]
		private string parent;

		#endregion

		#region Protected methods

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			GameObject relative = null;
			switch(RelativeTo)
			{
				case Relative.Root:
					relative = dependencyInjector.Get<GameObject>("ROOT_GAMEOBJECT", true);
					break;
				case Relative.Graphic:
					relative = dependencyInjector.Get<GameObject>("GRAPHIC", true);
					break;
				default:
					// Only the two enum values are handled, so any other value cast into
					// RelativeTo throws here.
					throw new System.InvalidOperationException();
			}

			var parent = WalkParent(relative.transform);
			// Find only searches the direct children of the resolved parent. An existing object
			// with this name there is reconfigured rather than duplicated.
			var child = parent.Find(name);
			var go = child == null ? new GameObject(name) : child.gameObject;
			go.tag = tag;
			go.layer = LayerMask.NameToLayer(layer);
			go.SetActive(active);
			// Passing false keeps the object's local values when reparenting, and the assignments
			// below then overwrite them with the inspector values.
			go.transform.SetParent(parent, false);
			go.transform.localPosition = localPosition;
			go.transform.localRotation = Quaternion.Euler(localRotation);
			go.transform.localScale = localScale;
		}

		private Transform WalkParent(Transform root)
		{
			// An empty path puts the object directly under the root or graphic.
			if (parent.Length == 0)
			{
				return root;
			}

			var parents = parent.Split('/');

			var currParent = root;
			foreach (var parentName in parents)
			{
				var nextParent = currParent.Find(parentName);
				// Each missing segment is created with a reset transform, so a path like
				// "Body/Hand" builds two nested objects once and finds them on later calls.
				if (nextParent == null)
				{
					var go = new GameObject();
					go.transform.SetParent(currParent);
					go.transform.Reset(false);
					go.name = parentName;
					nextParent = go.transform;
				}

				currParent = nextParent;
			}

			return currParent;
		}

		#endregion
	}
}
