/*
 * An asset holding a serialized list of prefab GUID strings, exposed as a collection.
 */
using System.Collections.Generic;

using Telrotra.Utils.AssetHandling;

using UnityEngine;

namespace Telrotra.Utils.Prefab
{
	public class PrefabSet : ScriptableObject
	{
		[GuidResource(typeof(GameObject))]
		[SerializeField] List<string> prefabs;
		
		public ICollection<string> Prefabs {get{return prefabs;}}
	}
}
