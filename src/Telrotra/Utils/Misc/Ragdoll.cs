/*
 * Captures a transform hierarchy as a tree of world positions, rotations and names, and poses a
 * ragdoll from it. Nodes are matched by name, one level at a time. CreateAlignedRagdoll snapshots
 * a live object, instantiates the ragdoll prefab at its pose and applies the snapshot with a
 * starting velocity. The ApplyTransformTreesToTransform overloads set the root pose, then hand the
 * children to CopyNodes. CopyBones does the same matching directly between two live hierarchies,
 * without a snapshot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Misc
{
    public class Ragdoll
    {
		/// <summary>
		/// Snapshot of one transform: world position and rotation, local scale, name and Time.time
		/// at capture; the constructor recurses through every descendant.
		/// </summary>
		public class TransformTreeNode
		{
			public Vector3 position;
			public Vector3 scale;
			public Quaternion rotation;
			public List<TransformTreeNode> children;
			public string name;
			public float time;

			public TransformTreeNode(Transform t)
			{
				name = t.name;
				children = new List<TransformTreeNode>();
				position = t.position;
				rotation = t.rotation;
				scale = t.localScale;
				time = Time.time;
				foreach (Transform child in t)
				{
					children.Add(new TransformTreeNode(child));
				}
			}

			/// <summary>
			/// Searches direct children only and returns the first name match, or null.
			/// </summary>
			public TransformTreeNode Find(string name)
			{
				foreach (var child in children)
				{
					if (name == child.name)
					{
						return child;
					}
				}
				return null;
			}
		}

		public class TransformTreeFrame
		{
			public TransformTreeNode rootNode;

			public TransformTreeFrame(Transform root)
			{
				rootNode = new TransformTreeNode(root);
			}
		}

		/// <summary>
		/// Each child of from is matched to the same-named direct child of to; only matched pairs
		/// get the world pose and are recursed into, so unmatched branches are skipped whole.
		/// </summary>
		public static void CopyBones(Transform from, Transform to)
		{
			foreach (Transform child in from)
			{
				Transform child2 = to.Find(child.name);
				if (child2 != null)
				{
					child2.position = child.position;
					child2.rotation = child.rotation;
					CopyBones(child, child2);
				}
			}
		}

		public static void CopyNodes(TransformTreeNode previous, TransformTreeNode current, Transform to, float modifier)
		{
			CopyNodes(previous, current, to, modifier, Vector3.zero);
		}

		/// <summary>
		/// Each node of current is paired by name with a node in previous and a child transform of
		/// to. A matched transform takes the current world pose, and its Rigidbody, if any, gets
		/// baseVelocity. Recursion then continues with the paired children.
		/// </summary>
		public static void CopyNodes(TransformTreeNode previous, TransformTreeNode current, Transform to, float modifier, Vector3 baseVelocity)
		{
			foreach (TransformTreeNode child in current.children)
			{
				TransformTreeNode child2Prev = previous.Find(child.name);
				Transform child2 = to.Find(child.name);
				if (child2 != null)
				{
					child2.position = child.position;
					child2.rotation = child.rotation;
					Rigidbody rigidbody = child2.GetComponent<Rigidbody>();
					if (rigidbody != null)
					{
						rigidbody.velocity = baseVelocity;
						Debug.DrawLine(child.position, child2Prev.position, Color.red);
					}
					CopyNodes(child2Prev, child, child2, modifier, baseVelocity);
				}
			}
		}

		public static GameObject CreateAlignedRagdoll(GameObject from, GameObject ragPrefab)
		{
			return CreateAlignedRagdoll(from, ragPrefab, null, Vector3.zero);
		}

		/// <summary>
		/// The snapshot is taken before instantiating and passed as both previous and current, so
		/// each matched bone gets the source pose and the same velocity.
		/// </summary>
		public static GameObject CreateAlignedRagdoll(GameObject from, GameObject ragPrefab, Transform parentTo, Vector3 velocity)
		{
			Transform fromTransform = from.transform;
			TransformTreeFrame transformTree = new TransformTreeFrame(fromTransform);
			GameObject go = Object.Instantiate(ragPrefab, fromTransform.position, fromTransform.rotation);
			go.name = from.name;
			go.transform.parent = parentTo;
			ApplyTransformTreesToTransform(transformTree, transformTree, go.transform, velocity);
			return go;
		}

		public static void ApplyTransformTreesToTransform(TransformTreeFrame previous, TransformTreeFrame current, Transform ragdoll)
		{
			ApplyTransformTreesToTransform(previous, current, ragdoll, 1f);
		}

		/// <summary>
		/// The root pose comes from current alone; previous is consulted only below the root.
		/// </summary>
		public static void ApplyTransformTreesToTransform(TransformTreeFrame previous, TransformTreeFrame current, Transform ragdoll, float modifier)
		{
			ragdoll.position = current.rootNode.position;
			ragdoll.rotation = current.rootNode.rotation;
			CopyNodes(previous.rootNode, current.rootNode, ragdoll, modifier);
		}

		public static void ApplyTransformTreesToTransform(TransformTreeFrame previous, TransformTreeFrame current, Transform ragdoll, Vector3 velocity)
		{
			ragdoll.position = current.rootNode.position;
			ragdoll.rotation = current.rootNode.rotation;
			CopyNodes(previous.rootNode, current.rootNode, ragdoll, 1f, velocity);
		}
    }
}
