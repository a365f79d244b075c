/*
 * Adds a capsule collider, sized from the inspector fields, and a kinematic Rigidbody to the
 * actor's root object when its dependencies are injected. If usePusher is set, it also creates a
 * child object carrying a second, wider capsule collider. That pusher's layer is the lowest layer
 * in pusherMask, or the layer named "PhysicsPusher" when the mask is empty. Both colliders stay in
 * protected fields for subclasses.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class CollisionExecutor : Executor
	{
		[SerializeField]
		private bool usePusher;

		[SerializeField]
		private Vector3 colliderCenter = new Vector3(0, 0.95f, 0);
		[SerializeField]
		private float colliderRadius = 0.6f;
		[SerializeField]
		private float colliderHeight = 0.5f;

		[SerializeField]
		private Vector3 pusherCenter = new Vector3(0, 0.95f, 0);
		[SerializeField]
		private float pusherRadius = 1.6f;
		[SerializeField]
		private float pusherHeight = 0.2f;
		[SerializeField]
		private LayerMask pusherMask;

		protected CapsuleCollider collider;
		protected CapsuleCollider physicsPusher;

		#region Dependency Injection

		public void InjectDependencies([InjectionIdentifier("ROOT_GAMEOBJECT")] GameObject root)
		{
			collider = root.AddComponent<CapsuleCollider>();
			collider.height = colliderHeight;
			collider.radius = colliderRadius;
			collider.center = colliderCenter;

			var body = root.AddComponent<Rigidbody>();
			body.isKinematic = true;

			if (usePusher)
			{
				var pusher = new GameObject("PhysicsPusher");
				// Only the lowest layer in the mask is used: a mask with layers 3 and 5 set (value
				// 40) puts the pusher on layer 3.
				pusher.layer = pusherMask.value != 0 ? MaskToLayer(pusherMask.value) : LayerMask.NameToLayer("PhysicsPusher");
				pusher.transform.SetParent(root.transform);
				physicsPusher = pusher.AddComponent<CapsuleCollider>();
				physicsPusher.height = pusherHeight;
				physicsPusher.radius = pusherRadius;
				physicsPusher.center = pusherCenter;
			}
		}

		/// <summary>
		/// Returns the index of the lowest set bit, so mask 8 gives 3. A mask with no bits set
		/// returns 0, but the caller only passes non-zero masks.
		/// </summary>
		private static int MaskToLayer(int mask)
		{
			for (int i = 0; i < 32; i++)
			{
				if ((mask & (1 << i)) != 0)
					return i;
			}
			return 0;
		}

		#endregion
	}
}
