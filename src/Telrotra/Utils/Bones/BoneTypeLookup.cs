using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Bones
{
	/// <summary>
	/// Finds bones by name in the hierarchy below a root, the root included. The names in BoneType
	/// and those added with AddBones are looked up as a lookup is made; any other name is searched
	/// for when it is first asked for. A bone found is kept until it is destroyed, and then
	/// searched for again.
	/// </summary>
	public class BoneTypeLookup
	{
		private static readonly List<string> knownBones = new List<string>(BoneType.GetAvailableTags());

		private readonly Transform root;
		private readonly Dictionary<string, Transform> bones = new Dictionary<string, Transform>();

		public BoneTypeLookup(Transform root)
		{
			this.root = root;
			foreach (string boneName in knownBones)
			{
				Transform bone = Search(root, boneName);
				if (bone != null)
				{
					bones[boneName] = bone;
				}
			}
		}

		/// <summary>
		/// Looks up the bones below the owner's own object.
		/// </summary>
		public BoneTypeLookup(Component owner) : this(owner.transform)
		{
		}

		/// <summary>
		/// Registers bone names that every lookup made afterwards resolves as it is made.
		/// </summary>
		public static void AddBones(string[] boneNames)
		{
			foreach (string boneName in boneNames)
			{
				if (!string.IsNullOrEmpty(boneName) && !knownBones.Contains(boneName))
				{
					knownBones.Add(boneName);
				}
			}
		}

		/// <summary>
		/// The first transform of that name, depth first, or null when the hierarchy has none.
		/// </summary>
		public Transform GetBone(string boneName)
		{
			Transform bone;
			if (bones.TryGetValue(boneName, out bone) && bone != null)
			{
				return bone;
			}

			bone = Search(root, boneName);
			if (bone != null)
			{
				bones[boneName] = bone;
			}
			else
			{
				bones.Remove(boneName);
			}
			return bone;
		}

		private static Transform Search(Transform parent, string boneName)
		{
			if (parent.name == boneName)
			{
				return parent;
			}

			for (int i = 0; i < parent.childCount; i++)
			{
				Transform found = Search(parent.GetChild(i), boneName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
